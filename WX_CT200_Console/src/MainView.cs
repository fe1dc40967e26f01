using System.Windows.Forms;

namespace WX_CT200_Console
{
    /// <summary>
    /// デバッグ画面（buttonDebug_Clickが開く。ボタンは表示されない）
    /// </summary>
    public class MainView : Form
    {
    }
}
