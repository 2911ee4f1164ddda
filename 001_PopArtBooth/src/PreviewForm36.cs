using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to three integer, four boolean, six colour and
    /// one list parameter plus a brush. It can also sample colours from the screen. It is
    /// PreviewForm4 with these numbers of controls.
    /// </summary>
    public class PreviewForm36 : PreviewForm4
    {
        public PreviewForm36(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 3, 4, 6, 1, false)
        {
        }
    }
}
