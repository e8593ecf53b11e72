using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

//NOTE: In order to save the game on android, add the following permission to the
//      AndroidManifest.xml file:
//      <uses-permission android:name="android.permission.WRITE_EXTERNAL_STORAGE"/>
[AddComponentMenu("Game/Savegame Manager")]
public class SavegameManager : MonoBehaviour
{
    private const string m_filename = "savegame.xml";
    private game.Savegame m_savegame;


    public bool savegameLoaded
    {
        get
        {
            return m_savegame != null;
        }
    }

    public game.GameSettings gameSettings
    {
        get
        {
            return m_savegame != null ? m_savegame.gameSettings : null;
        }
    }

    /// <summary>
    /// Always leaves m_savegame non-null: a missing, unreadable or hash-mismatched file is replaced
    /// by a fresh default save, which is written back at once.
    /// </summary>
    public void Load()
    {
        string filepath = Path.Combine(Application.persistentDataPath, m_filename);

        //setup savegame with initial values
        if (!File.Exists(filepath))
        {
            m_savegame = new game.Savegame();
            m_savegame.Initialize();
            Save();
            return;
        }

        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(game.Savegame));

            //read game state with serializer from xml file
            using (FileStream stream = new FileStream(filepath, FileMode.Open))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
            {
                m_savegame = serializer.Deserialize(reader) as game.Savegame;
            }

            //re-calculate hmac with deserialized game object and compare against hmac value in savegame
            string oldHmac = m_savegame.hmac;
            // CalculateHMAC overwrites hmac with the default, so the stored value has to be read
            // before this call.
            string newHmac = CalculateHMAC();

            // Any mismatch discards the whole save, not only the fields that differ.
            if (oldHmac != newHmac)
            {
                m_savegame = new game.Savegame();
                m_savegame.Initialize();
                Save();
                game.GameHelper.LogEvent(game.EventCategory.Exception, game.EventAction.SavegameCorrupted);
            }

        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e);
            m_savegame = new game.Savegame();
            m_savegame.Initialize();
            Save();
            game.GameHelper.LogEvent(game.EventCategory.Exception, game.EventAction.SavegameLoadFailed);
        }

        //make sure version is consistent
        m_savegame.version = game.Savegame.Version;
    }

    /// <summary>
    /// Overwrites the file; m_savegame must already be set, so Load has to run first.
    /// </summary>
    public void Save()
    {
        string filepath = Path.Combine(Application.persistentDataPath, m_filename);

        //calculate game checksum (hmac) and write it in game
        m_savegame.hmac = CalculateHMAC();

        XmlSerializer serializer = new XmlSerializer(typeof(game.Savegame));

        //write xml with UTF8 encoding
        XmlTextWriter writer = new XmlTextWriter(filepath, Encoding.UTF8);

        //NOTE: This will blow up the filesize...
        writer.Formatting = Formatting.Indented;
        serializer.Serialize(writer, m_savegame);
        // Close flushes the indented XML to disk and releases the file.
        writer.Close();
    }

    /// <summary>
    /// Leaves m_savegame.hmac set to the default as a side effect, so callers must store or compare
    /// the result afterwards. Returns 64 uppercase hex characters from the 32-byte SHA-256 HMAC.
    /// </summary>
    private string CalculateHMAC()
    {
        //NOTE: reset hmac to default - the purpose of this is to guarantee equal
        //      pre-conditions before calculating the hmac.
        m_savegame.hmac = game.Savegame.defaultHmac;

        //calculate string value representation of savegame object
        XmlSerializer serializer = new XmlSerializer(typeof(game.Savegame));
        StringWriter stringWriter = new StringWriter();
        XmlWriter xmlWriter = XmlWriter.Create(stringWriter);
        serializer.Serialize(xmlWriter, m_savegame);

        //create hmac
        string data = stringWriter.ToString();
        string hmac = string.Empty;

        byte[] bytes;
        // Load and Save must use the same key, or every existing save fails the check and is
        // reset.
        string key = "SAVEGAME_HMAC_KEY_PLACEHOLDER";
        using (HMACSHA256 hashAlgorithm = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
        {
            bytes = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(data));
        }

        //convert binary to hex string
        foreach (byte b in bytes)
        {
            // X2 pads each byte to two uppercase digits, e.g. 10 becomes "0A", so the compare is
            // exact on case and length.
            hmac += string.Format("{0:X2}", b);
        }

        return hmac;
    }
}
