/*
 * An asset that holds settings values and offers pause, quit, scene-loading and cursor helpers,
 * which wrap FishUtility and Unity calls.
 */
using UnityEngine;

using FishTools;


[CreateAssetMenu(fileName = "GameSet_Config", menuName = "GameSet/GameSet_Config")]
public class Settings_Config : ScriptableObject
{
    public int voiceIndex;
    public int musicIndex;

    public bool isFullScreen;

    public bool playerControl;

    public Vector2 hotSpot;

    public void LoadSettings()
    {

    }

    public void Pause(bool isPause)
    {
        // Outside play mode, such as in the editor, a call changes nothing.
        if (Application.isPlaying)
        {
            if (isPause)
            {
                // A time scale of 0 stops time-scaled motion, and playerControl is set to match
                // the paused state.
                Time.timeScale = 0;
                playerControl = false;
            }
            else
            {
                playerControl = true;
                Time.timeScale = 1;
            }
        }
    }

    public void Quit()
    {
        FishUtility.QuitGame();
    }
    public void LoadScene(string name)
    {
        FishUtility.LoadScene(name);
    }

    // 通过指定路径加载光标
    public void SetCursorByPath(string cursorPath)
    {
        Texture2D cursorTexture = Resources.Load<Texture2D>(cursorPath);
        // If no texture exists at that Resources path, the cursor is left unchanged.
        if (cursorTexture != null)
        {
            Cursor.SetCursor(cursorTexture, hotSpot, CursorMode.Auto);
        }
    }

}
