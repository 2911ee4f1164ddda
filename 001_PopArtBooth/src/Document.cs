/*
 * Holds a filter collection and gives the preview handler Apply, which commits a filter, and
 * GetFilter, which looks one up by effect type.
 */
using FotoviewLibrary;
using PopArtLibrary;

namespace PopArtBooth
{
    public class Document
    {
        public FilterCollection filterCollection;

        public void Apply(IFilter filter)
        {
        }

        public IFilter GetFilter(EffectType effectType)
        {
            return null;
        }
    }
}
