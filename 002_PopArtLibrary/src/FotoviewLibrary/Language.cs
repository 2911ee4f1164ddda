/// <summary>The languages of the user interface.</summary>
public enum Language
{
	English,
	French,
	German,
	Spanish,
	Italian,
	Portuguese,
	Dutch
}
