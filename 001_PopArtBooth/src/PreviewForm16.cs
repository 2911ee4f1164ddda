using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to one integer, four boolean, six colour and
    /// one list parameter, a text and a brush. It can also sample colours from the screen. It is
    /// PreviewForm4 with these numbers of controls.
    /// </summary>
    public class PreviewForm16 : PreviewForm4
    {
        public PreviewForm16(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 1, 4, 6, 1, true)
        {
        }
    }
}
