/*
 * Runs the pause menu. The Start button opens it, which freezes time and blocks InputManager.
 * Cancel closes the innermost open panel first: controls, then sound, then the pause panel itself.
 * The sound panel reads and writes three volumes through SoundManager, matched by scrollbar order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Pause : MonoBehaviour {

    public GameObject PausePanel;
    public GameObject SoundPanel;
    public GameObject Controls;
    
    public Toggle screenShake;

    float originalTime;

    public void Start()
    {
        // Saved here so Close restores the time scale the scene started with instead of assuming
        // 1.
        originalTime = Time.timeScale;
        PausePanel.SetActive(false);
        SoundPanel.SetActive(false);
        Controls.SetActive(false);
        screenShake.isOn =GameStatsManager.getScreenShake();
    }

    public void Update()
    {
        if (Input.GetButtonDown("Start") && !PausePanel.activeInHierarchy && !InputManager.blocked){
            Open();
        }
        if (Controls.activeSelf && Input.GetButtonDown("Cancel"))
        {
            CloseControls();
        }else if (Input.GetButtonDown("Cancel") && SoundPanel.activeInHierarchy)
        {
            CloseSound();
        }
        else if (PausePanel.activeInHierarchy && Input.GetButtonDown("Cancel")){
            Close();
        }

    }

    public void Open()
    {
        PausePanel.SetActive(true);

        Time.timeScale = 0;
        // Focus goes to the first child Button so keyboard or controller navigation works inside
        // the menu.
        EventSystem.current.SetSelectedGameObject(PausePanel.GetComponentInChildren<Button>().gameObject);
        InputManager.blocked = true;
    }

    public void Close()
    {
        PausePanel.SetActive(false);
        Time.timeScale = originalTime;
        InputManager.blocked = false;
    }

    public void ReturnToTown()
    {
        // Close runs first so the time scale and input are restored before the scene changes.
        Close();
        PartyManager.Destroy();
        GameStatsManager.SetLevelProgress(0);
        Application.LoadLevel("town");
    }

    public void SoundSettings()
    {
        SoundPanel.SetActive(true);
        PausePanel.SetActive(false);
        // The scrollbars are expected in child order master, sound effects, music, and ChangeSound
        // relies on the same order.
        Scrollbar[] bars = SoundPanel.GetComponentsInChildren<Scrollbar>();
        bars[0].value= SoundManager.GetMasterVol();
        bars[1].value = SoundManager.GetSFXVol();
        bars[2].value = SoundManager.GetBGMVol();
        EventSystem.current.SetSelectedGameObject(bars[0].gameObject);
    }

    public void CloseSound()
    {
        // All three values are written back on close, so slider changes are kept even if
        // ChangeSound was never called while dragging.
        ChangeSound(0);
        ChangeSound(1);
        ChangeSound(2);
        SoundPanel.SetActive(false);
        PausePanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(PausePanel.GetComponentInChildren<Button>().gameObject);
    }

    public void ChangeSound(int i)
    {
        Scrollbar[] bars = SoundPanel.GetComponentsInChildren<Scrollbar>();
        // Any index other than 0, 1 or 2 does nothing.
        switch (i)
        {
            case 0:
                SoundManager.SetMasterVol(bars[i].value);
                break;
            case 1:
                SoundManager.SetSFXVol(bars[i].value);
                break;
            case 2:
                SoundManager.SetBGMVol(bars[i].value);
                break;
        }

    }

    public void ViewControls()
    {
        Controls.SetActive(true);
    }

    public void CloseControls(){
        Controls.SetActive(false);
    }

    public void setScreenShake(){
        GameStatsManager.setScreenShake(screenShake.isOn);
    }
}
