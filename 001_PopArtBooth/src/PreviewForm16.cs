/*
 * Builds the filter preview dialog with one slider, four check boxes, six colours, one list and a
 * text field.
 */
using FotoviewLibrary;

namespace PopArtBooth
{
    /// <summary>PreviewForm4 with other numbers of controls.</summary>
    public class PreviewForm16 : PreviewForm4
    {
        public PreviewForm16(StaticVariables staticVariables, HelpDelegate helpDelegate)
            : base(staticVariables, helpDelegate, 1, 4, 6, 1, true)
        {
        }
    }
}
