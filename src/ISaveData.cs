/// <summary>
/// Data that is loaded from, saved to and deleted from the player's storage.
/// </summary>
public interface ISaveData
{
    void Load();
    void Save();
    void Delete();
}
