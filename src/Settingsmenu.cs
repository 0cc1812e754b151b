/*
 * Runs the settings screen. Start loads sensitivity, vsync and render distance from PlayerPrefs,
 * or uses defaults, into the fields and labels; the button handlers change them; OnDestroy writes
 * them back. Key rebinding takes two steps: changekey arms a PlayerPrefs key name, and Update then
 * stores the next pressed KeyCode under that name. back hands control to whichever owner it finds,
 * the main menu controller or the player's menu functions.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Settingsmenu : MonoBehaviour
{
    public int sensitivity;
    public int renderdistance;
    public TextMeshProUGUI RenderText;
    public TextMeshProUGUI SensText;

    public Toggle Vsynctoggle;
    public int vsync;
    void Start()
    {
        if(PlayerPrefs.HasKey("sens")){
            sensitivity = PlayerPrefs.GetInt("sens");
        }
        else{
            sensitivity = 150;
        }
        // Sensitivity moves in steps of 30 and is shown divided by 30, so the default of 150
        // displays as 5.
        SensText.text = (sensitivity / 30).ToString();
        if(PlayerPrefs.HasKey("Vsync")){
            QualitySettings.vSyncCount = PlayerPrefs.GetInt("Vsync");
            vsync = QualitySettings.vSyncCount;
            if(QualitySettings.vSyncCount > 0){
                Vsynctoggle.isOn = true;
            }
            else{
                Vsynctoggle.isOn = false;
            }
        }
        else{
            print("nokey");
            // With no saved key, vsync defaults to one sync per frame, and the toggle is set to
            // match.
            QualitySettings.vSyncCount = 1;
            vsync = QualitySettings.vSyncCount;
            Vsynctoggle.isOn = true;
        }

        if(PlayerPrefs.HasKey("renderdistance")){
            renderdistance = PlayerPrefs.GetInt("renderdistance");
        }
        else{
            renderdistance = 0;
        }
        RenderText.text = (renderdistance).ToString();
    }
    /// <summary>
    /// Runs when this object is destroyed, for example when its scene is unloaded, so any changes
    /// made through the buttons are saved.
    /// </summary>
    private void OnDestroy() {
        PlayerPrefs.SetInt("sens",sensitivity);
        PlayerPrefs.SetInt("renderdistance",renderdistance);
        PlayerPrefs.SetInt("Vsync",QualitySettings.vSyncCount);
        PlayerPrefs.Save();
    }
    public void AddSens(){
        sensitivity += 30;
        SensText.text = (sensitivity / 30).ToString();
    }
    public void RemoveSens(){
        // The floor of 30 keeps the displayed value at 1 or more.
        if(sensitivity > 30){
            sensitivity -= 30;
            SensText.text = (sensitivity / 30).ToString();
        }
    }
    public void Vsync(bool onoff){
        if(onoff == false){
        QualitySettings.vSyncCount = 0;
        vsync = QualitySettings.vSyncCount;
        }
        else{
            QualitySettings.vSyncCount = 1;
        vsync =  QualitySettings.vSyncCount;
        }

    }
    public void Addrend(){
        renderdistance+=1;
        RenderText.text = (renderdistance).ToString();
    }
    public void Removerend(){
        if(renderdistance >0){
        renderdistance-=1;
        RenderText.text = (renderdistance).ToString();
        }
    }

    public void restkeybinds(){
        PlayerPrefs.DeleteKey("jumpKey");
        PlayerPrefs.DeleteKey("sprintKey");
        PlayerPrefs.DeleteKey("slideKey");
    }
    // The binding named key ("jumpKey", "sprintKey" or "slideKey") waits for the next key pressed.
    string keyToChange;
    public void changekey(string key){
        keyToChange = key;
    }
    void Update(){
        // Null means no binding is waiting, so the key scan is skipped.
        if(keyToChange == null) return;
        // Checks every KeyCode each frame. The first pressed key in enum order is saved as its
        // integer code, and the binding is then disarmed.
        foreach(KeyCode code in System.Enum.GetValues(typeof(KeyCode))){
            if(Input.GetKeyDown(code)){
                PlayerPrefs.SetInt(keyToChange,(int)code);
                keyToChange = null;
                return;
            }
        }
    }
    // closes the additive scene settings so when unloaded the player can go back to the main menu
    public void back(){
        // GameObject.Find returns null when nothing matches, so reading .transform throws; the
        // catch turns that case into null.
        MainMenu MM;
        try{
            MM = GameObject.Find("MainMenuController").transform.GetComponent<MainMenu>();
        }
        catch{
            MM = null;
        }
        if(MM == null){
        // When there is no main menu controller, the settings screen is assumed to be open in
        // game, and the Player object's MenuFunctions closes it instead.
        MenuFunctions MF;
        try{
            MF = GameObject.Find("Player").transform.GetComponent<MenuFunctions>();
        }
        catch{
            MF = null;
        }
        if(MF == null){
            print("couldnt find");
            return;
        }

        MF.NoSettingsMenu();
        }
        else{
            MM.LoadMainMenu();
        }
    }
}
