/// <summary>
/// The sound played for a letter block whose sound differs from its name.
/// </summary>
public class TwoPartWordData
{
    public string block;
    public string sound;
}
