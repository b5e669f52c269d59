/// <summary>
/// Encapsulates data describing the level select buttons
/// </summary>
public class SRLevelInfo
{
	/// <summary>
	/// Level number from config. Only values above zero are ever stored here.
	/// </summary>
	public int level;
    public string name = string.Empty;
	public string location = string.Empty;
	public int x;
	public int y;
	public bool unlocked;
	public int bonusLevel;
}
