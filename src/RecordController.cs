/// <summary>
/// Saves and loads games to Application.persistentDataPath/savedata&lt;slot&gt;.cg, and keeps the
/// collections unlocked across games in their own file there.
/// </summary>
public static class RecordController
{
    public static void SaveGame(int slot)
    {
        throw new System.NotImplementedException();
    }

    public static void LoadGame(int slot)
    {
        throw new System.NotImplementedException();
    }

    public static void GainCommanderCollection(int index)
    {
        throw new System.NotImplementedException();
    }

    public static void GainEventCollection(int index)
    {
        throw new System.NotImplementedException();
    }

    public static void GainUnitCollection(int index)
    {
        throw new System.NotImplementedException();
    }
}
