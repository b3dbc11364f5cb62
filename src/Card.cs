/// <summary>
/// One dare. GamePlay draws copies made with Card(Card), so filling in names and numbers never
/// touches the stored deck.
/// </summary>
public class Card
{
    public CardManager.CardCategory cardCategory;
    public int time; // seconds the dare may take
    public int points;
    public string engDescription;
    public string sweDescription;
    public Language language;

    public Card()
    {

    }

    public Card(Card card)
    {
        cardCategory = card.cardCategory;
        time = card.time;
        points = card.points;
        engDescription = card.engDescription;
        sweDescription = card.sweDescription;
        language = card.language;
    }
}
