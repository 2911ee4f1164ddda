using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>
    /// This dialog previews one filter and edits up to four integer, three boolean, five colour and
    /// one list parameter, a text and a brush. It can also sample colours from the screen. It is
    /// PreviewForm4 with these numbers of controls.
    /// </summary>
    public class PreviewForm45 : PreviewForm4
    {
        public PreviewForm45(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 4, 3, 5, 1, true)
        {
        }
    }
}
