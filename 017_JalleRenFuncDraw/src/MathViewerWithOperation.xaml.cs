/*
 * Code-behind for a viewer with toolbar buttons. Each click handler forwards to the hosted
 * MathViewer, and the mesh toggle flips one flag of MathMesh.DispElementType. MeshIsShowed has no
 * backing field, so the control raises PropertyChanged for it by hand after the flag changes,
 * which lets bindings read it again.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using JalleRen.Controls.Controls;

namespace JalleRen.FuncDraw
{
    /// <summary>
    /// MathViewerWithOperation.xaml 的交互逻辑
    /// </summary>
    public partial class MathViewerWithOperation : UserControl, INotifyPropertyChanged
    {
        public MathViewerWithOperation()
        {
            this.InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Exposes the XAML-named viewer element to outside code.
        /// </summary>
        public MathViewer Viewer => this.MathViewer;

        public bool MeshIsShowed
        {
            get
            {
                // Reads the Mesh bit on every access, so the value always matches the mesh's
                // current flags.
                return this.MathViewer.MathMesh.DispElementType.HasFlag(MathMesh.DisplayElementType.Mesh);
            }
        }

        /// <summary>
        /// Clears or sets only the Mesh bit, and the other display flags keep their values.
        /// </summary>
        private void MeshButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.MeshIsShowed)
            {
                this.MathViewer.MathMesh.DispElementType &= ~MathMesh.DisplayElementType.Mesh;
            }
            else
            {
                this.MathViewer.MathMesh.DispElementType |= MathMesh.DisplayElementType.Mesh;
            }

            // Needed because no setter exists to raise the change notice.
            this.OnPropertyChanged(nameof(this.MeshIsShowed));
        }


        /// <summary>
        /// Both zoom buttons share ScaleViewer and differ only in the flag they pass.
        /// </summary>
        private void BiggerButton_Click(object sender, RoutedEventArgs e)
        {
            this.MathViewer.ScaleViewer(true);
        }

        private void SmallerButton_Click(object sender, RoutedEventArgs e)
        {
            this.MathViewer.ScaleViewer(false);
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            this.MathViewer.ResetVisualBounds();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
