/*
 * Two states a device input can be in: released or pressed.
 */
namespace JalleRen.FuncDraw
{
    public enum DeviceState
    {
        Released,
        Pressed
    }
}
