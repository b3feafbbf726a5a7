using UnityEngine;

/// <summary>
/// Shared helpers for save files.
/// </summary>
public class FileIOManagerBase : MonoBehaviour
{
    /// <summary>
    /// Packs four characters low byte first, so a BinaryWriter stores them in the file in the
    /// order given ('S','a','v','e' reads as "Save").
    /// </summary>
    public static int ToMagicID(char a, char b, char c, char d)
    {
        return (byte)a | ((byte)b << 8) | ((byte)c << 16) | ((byte)d << 24);
    }

    public static string SdkPersistentDataPath
    {
        get { return Application.persistentDataPath; }
    }
}
