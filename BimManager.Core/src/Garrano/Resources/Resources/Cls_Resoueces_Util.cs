using System;
using System.Windows.Media.Imaging;

namespace Garrano.Resources.Resources
{
    /// <summary>
    /// Images shipped as WPF resources of BimManager.Core.
    /// </summary>
    public static class Cls_Resoueces_Util
    {
        /// <summary>
        /// Small window icon; the art is missing, so a blank placeholder stands in for it.
        /// </summary>
        public static BitmapImage GetGarranoSmallIcon()
        {
            return new BitmapImage(new Uri("pack://application:,,,/BimManager.Core;component/Resources/GarranoSmallIcon.png", UriKind.Absolute));
        }
    }
}
