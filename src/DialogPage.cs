/// <summary>
/// Pairs a speaker name with one page of dialog text.
/// </summary>
public class DialogPage
{
    public string actor;
    public string text;

    public DialogPage(string newActor, string newText)
    {
        this.actor = newActor;
        this.text = newText;
    }
}
