using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to five integer, two boolean, two colour and
    /// two list parameters plus a brush. It can also sample colours from the screen. It is
    /// PreviewForm4 with these numbers of controls.
    /// </summary>
    public class PreviewForm5 : PreviewForm4
    {
        public PreviewForm5(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 5, 2, 2, 2, false)
        {
        }
    }
}
