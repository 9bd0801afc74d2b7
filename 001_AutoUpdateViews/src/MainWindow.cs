namespace AutoUpdate.Views
{
    using System.Windows;
    
    
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            // Loads the XAML; txtOne, txtTwo and txtThree are null before this.
            InitializeComponent();
        }
    }
}
