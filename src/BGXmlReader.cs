/// <summary>
/// Walks the tags of an XML string one at a time. After Read, tagName names the tag, isOpeningTag
/// tells an opening tag from a closing one, and content holds the text that follows an opening tag.
/// </summary>
public class BGXmlReader
{
    public string tagName;
    public bool isOpeningTag;
    public string content;

    private string xml;
    private int position;

    public BGXmlReader (string xml)
    {
        this.xml = xml;
        position = 0;
    }

    /// <summary>
    /// Moves to the next tag. Returns false at the end of the text.
    /// </summary>
    public bool Read ()
    {
        int start = xml.IndexOf('<', position);
        int end = start < 0 ? -1 : xml.IndexOf('>', start);

        if (end < 0) 
        {
            return false;
        }

        isOpeningTag = xml[start + 1] != '/';
        tagName = xml.Substring(isOpeningTag ? start + 1 : start + 2, end - start - (isOpeningTag ? 1 : 2)).Trim();

        int next = xml.IndexOf('<', end);
        content = isOpeningTag ? xml.Substring(end + 1, (next < 0 ? xml.Length : next) - end - 1).Trim() : "";

        position = end + 1;

        return true;
    }

    /// <summary>
    /// Moves to the next tag inside parentTag. Returns false at parentTag's closing tag.
    /// </summary>
    public bool Read (string parentTag)
    {
        return Read() && !(tagName == parentTag && !isOpeningTag);
    }
}
