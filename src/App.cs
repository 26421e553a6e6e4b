namespace Manager
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public static SoftPhone.SoftPhone SfPhone { get; } = new SoftPhone.SoftPhone();
    }
}
