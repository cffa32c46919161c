using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace BimManager.Core.UT
{
    public static class WindowStartupLocation
    {
        private const int MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT lpPoint);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

        public static void SetWindowStartupLocation(this Window window, StartupLocation loc)
        {
            if (window == null)
                throw new ArgumentNullException(nameof(window));

            switch (loc)
            {
                case StartupLocation.None:
                    return;

                case StartupLocation.UnderMouse:
                    // Desativa o CenterOwner (posição manual)
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

                    if (window.IsLoaded)
                        PositionWindow(window, EventArgs.Empty);
                    else
                        window.Loaded += PositionWindow;
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(loc));
            }
        }

        private static void PositionWindow(object sender, EventArgs e)
        {
            var window = sender as Window;
            if (window == null)
                return;

            // Captura a posição atual do mouse
            GetCursorPos(out POINT cursorPos);

            // Descobre o monitor onde o cursor está (pode ser múltiplos monitores)
            IntPtr hMonitor = MonitorFromPoint(cursorPos, MONITOR_DEFAULTTONEAREST);

            // Preenche as informações desse monitor
            var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf<MONITORINFO>() };
            GetMonitorInfo(hMonitor, ref monitorInfo);

            // Cursor e área de trabalho vêm em pixels físicos; a janela usa unidades independentes
            // de dispositivo, então ambos são convertidos pela escala do monitor
            Matrix fromDevice = PresentationSource.FromVisual(window)?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
            Point cursor = fromDevice.Transform(new Point(cursorPos.X, cursorPos.Y));
            var workingArea = new Rect(fromDevice.Transform(new Point(monitorInfo.rcWork.Left, monitorInfo.rcWork.Top)),
                                       fromDevice.Transform(new Point(monitorInfo.rcWork.Right, monitorInfo.rcWork.Bottom)));

            // Posição desejada: centralizado horizontalmente abaixo do cursor
            double left = cursor.X - window.ActualWidth * 0.5;
            double top = cursor.Y + 8;

            // Garante que a janela caiba dentro da área de trabalho
            if (left < workingArea.Left)
                left = workingArea.Left;
            if (left + window.ActualWidth > workingArea.Right)
                left = workingArea.Right - window.ActualWidth;

            if (top + window.ActualHeight > workingArea.Bottom)
                top = workingArea.Bottom - window.ActualHeight;
            if (top < workingArea.Top)
                top = workingArea.Top;

            window.Left = left;
            window.Top = top;

            window.Loaded -= PositionWindow;
        }

        // Estruturas e tipos usados pela API nativa
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X, Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MONITORINFO
        {
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public uint dwFlags;
        }
    }
}
