/// <summary>
/// Read-only record for one collection card: the constructor stores card id, story id, type,
/// position, content, title and image name, and each value has only a getter. Arguments run card id
/// before story id and type before position. CollectionDataManager searches these records by card
/// id, by story id with Type, or by story id with Pos.
/// </summary>
public class CardData
{
    private string storyId;
    private string cardId;
    private int pos;
    private int type;
    private string content;
    private string title;
    private string imageName;

    public CardData(string cId, string sId, int cType, int cPos, string cnt, string tle, string image)
    {
        this.cardId = cId;
        this.storyId = sId;
        this.type = cType;
        this.pos = cPos;
        this.content = cnt;
        this.title = tle;
        this.imageName = image;
    }

    public string StoryId
    {
        get
        {
            return storyId;
        }
    }

    public string CardId
    {
        get
        {
            return cardId;
        }
    }

    public int Pos
    {
        get
        {
            return pos;
        }
    }

    public int Type
    {
        get
        {
            return type;
        }
    }

    public string Content
    {
        get
        {
            return content;
        }
    }

    public string Title
    {
        get
        {
            return title;
        }
    }

    public string ImageName
    {
        get
        {
            return imageName;
        }
    }
}
