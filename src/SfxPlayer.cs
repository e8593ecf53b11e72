/*
 * Supplies an audio clip and its volume for a numeric effect id by mapping each game.SfxId value
 * to one SoundBank set on the component. The clip choice for an effect is left to its bank's
 * GetNext.
 */
using UnityEngine;

[AddComponentMenu("Game/Sfx Player")]
public class SfxPlayer : SfxPlayerBase
{
    /// <summary>
    /// One bank per sound effect id; as public fields they are assigned in the Unity Inspector.
    /// </summary>
    public game.SoundBank button;
    public game.SoundBank score;
    public game.SoundBank highScore;
    public game.SoundBank blockWoosh;
    public game.SoundBank pickup;
    public game.SoundBank dropSuccess;
    public game.SoundBank dropFail;
    public game.SoundBank clearLine;
    public game.SoundBank gameOver;
    public game.SoundBank resultScreen;
    public game.SoundBank menuWoosh;
    public game.SoundBank boost;


    /// <summary>
    /// Ids outside the listed SfxId values fall through to a null clip with volume 1.0, so callers
    /// must handle a missing clip.
    /// </summary>
    public override AudioClip GetClip(int effectId, out float volume)
    {
        switch (effectId)
        {
            case (int)game.SfxId.Button:
                return GetClipAndVolume(button, out volume);
            case (int)game.SfxId.Score:
                return GetClipAndVolume(score, out volume);
            case (int)game.SfxId.HighScore:
                return GetClipAndVolume(highScore, out volume);
            case (int)game.SfxId.BlockWoosh:
                return GetClipAndVolume(blockWoosh, out volume);
            case (int)game.SfxId.Pickup:
                return GetClipAndVolume(pickup, out volume);
            case (int)game.SfxId.DropSuccess:
                return GetClipAndVolume(dropSuccess, out volume);
            case (int)game.SfxId.DropFail:
                return GetClipAndVolume(dropFail, out volume);
            case (int)game.SfxId.ClearLine:
                return GetClipAndVolume(clearLine, out volume);
            case (int)game.SfxId.GameOver:
                return GetClipAndVolume(gameOver, out volume);
            case (int)game.SfxId.ResultScreen:
                return GetClipAndVolume(resultScreen, out volume);
            case (int)game.SfxId.MenuWoosh:
                return GetClipAndVolume(menuWoosh, out volume);
            case (int)game.SfxId.Boost:
                return GetClipAndVolume(boost, out volume);
            default:
                break;
        }

        volume = 1.0f;
        return null;
    }

    /// <summary>
    /// Volume is read from the bank's m_volume before GetNext picks the clip.
    /// </summary>
    private AudioClip GetClipAndVolume(game.SoundBank bank, out float volume)
    {
        volume = bank.m_volume;
        return bank.GetNext();
    }
}
