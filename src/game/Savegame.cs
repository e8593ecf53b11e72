using System;
using System.Xml.Serialization;

namespace game
{
public class Savegame
{
    /// <summary>
    /// hmac is reset to this before hashing, so the stored hash never covers itself.
    /// </summary>
    public const string defaultHmac = "default";
    //NOTE: Remember to increment the version number and add upgrade code
    //      to SavegameManager.Load() in case you want to change this class
    //      in future versions!
    public const int Version = 1;

    public int version;
    private GameSettings m_gameSettings;


    /// <summary>
    /// New saves start at the current Version; Initialize then resets the settings.
    /// </summary>
    public Savegame()
    {
        version = Version;
        hmac = defaultHmac;
        m_gameSettings = new GameSettings();
    }


    public string hmac
    {
        get;
        set;
    }

    public GameSettings gameSettings
    {
        get
        {
            return m_gameSettings;
        }
        set
        {
            m_gameSettings = value;
        }
    }

    public void Initialize()
    {
        m_gameSettings.Reset();
    }
}
}
