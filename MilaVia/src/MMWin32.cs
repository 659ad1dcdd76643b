using System.Windows.Forms;

namespace MilaVia.Classes
{
    public static class MMWin32
    {
        public enum VirtualKeyStates
        {
            VK_CONTROL = 0x11
        }

        /// <summary>
        /// Read from Control.ModifierKeys, which works on every system.
        /// </summary>
        public static bool IsKeyPressed(VirtualKeyStates key)
        {
            return key == VirtualKeyStates.VK_CONTROL && (Control.ModifierKeys & Keys.Control) == Keys.Control;
        }
    }
}
