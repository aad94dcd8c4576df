/*
 * Holds a character string and an empty-allowed flag, defaulting to empty and false.
 */
namespace SevenZip.CommandLineParser
{
	class CommandSubCharsSet
	{
		public string Chars = "";
		public bool EmptyAllowed = false;
	}
}
