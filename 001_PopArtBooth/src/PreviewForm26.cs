using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to two integer, four boolean, six colour and
    /// one list parameter plus a brush. It can also sample colours from the screen. It is
    /// PreviewForm4 with these numbers of controls.
    /// </summary>
    public class PreviewForm26 : PreviewForm4
    {
        public PreviewForm26(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 2, 4, 6, 1, false)
        {
        }
    }
}
