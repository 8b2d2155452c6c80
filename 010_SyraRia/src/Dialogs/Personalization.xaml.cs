using SyraRia.Properties;

namespace SyraRia.Dialogs
{
    /// <summary>
    /// The user's settings that the service keeps (quick launch, fast user switching, sensor LEDs,
    /// website logon); each box writes its setting when it is changed.
    /// </summary>
    public partial class Personalization : DialogBase
    {
        public Personalization()
        {
            InitializeComponent();
            DataContext = Settings.Default;
        }
    }
}
