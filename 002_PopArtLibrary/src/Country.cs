/*
 * Stores a name with one, two or three colors; each constructor sets Count to the number of colors
 * it filled, so only Color1 up to Color{Count} carry values. Horizontal keeps its default true in
 * the one-color constructor, and no constructor sets Color4.
 */
using System.Drawing;

namespace PopArtLibrary
{
    public class Country
    {
        public string Name = "";
        public int Count = 3;
        public Color Color1, Color2, Color3, Color4;

        public bool Horizontal = true;

        public Country(string name, Color color1)
        {
            Name = name;
            Color1 = color1;
            Count = 1;
        }

        public Country(string name, Color color1, Color color2, bool horizontal)
        {
            Name = name;
            Color1 = color1;
            Color2 = color2;
            Horizontal = horizontal;
            Count = 2;
        }

        public Country(string name, Color color1, Color color2, Color color3, bool horizontal)
        {
            Name = name;
            Color1 = color1;
            Color2 = color2;
            Color3 = color3;
            Horizontal = horizontal;
            Count = 3;
        }

    }
}
