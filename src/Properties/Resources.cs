using System.Drawing;

namespace SOLRAVIK.Properties
{
    /// <summary>
    /// The launcher's embedded resources. logo.ico is a blank placeholder icon.
    /// </summary>
    internal static class Resources
    {
        internal static Icon logo
        {
            get
            {
                using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("SOLRAVIK.Properties.logo.ico"))
                    return new Icon(stream);
            }
        }
    }
}
