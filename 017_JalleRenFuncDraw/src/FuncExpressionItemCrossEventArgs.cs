/*
 * Routed event data carrying the id string of the function item the event concerns.
 */
using System.Windows;

namespace JalleRen.FuncDraw
{
    public class FuncExpressionItemCrossEventArgs : RoutedEventArgs
    {
        public string FuncId { get; set; }

        public FuncExpressionItemCrossEventArgs(RoutedEvent routedEvent, string funcId) : base(routedEvent)
        {
            this.FuncId = funcId;
        }
    }
}
