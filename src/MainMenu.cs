using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows one sub menu at a time in place of the main menu, and state records which one so that
/// Escape or back can close it.
/// </summary>
public class MainMenu : MonoBehaviour
{
    public GameObject MainMenuUI;
    public GameObject WorldUI;
    public GameObject backgrounddarker;
    // Variables
    public GameObject Extras;
    public GameObject Levels;
    public GameObject Tuturials;

    /// <summary>
    /// Every opener must set state, or else LoadMainMenu will not know which panel to hide.
    /// </summary>
    int state = 0; //0= mainmenu,1 = worldmenu,2 = settings,3 = tuturials,4 = extras, 5 = levels
    // This function kinda closes the game when the escape key is pressed if the main menu is open else it closes the last menu you had opened
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape)){
            if(state == 0){
            Application.Quit();
            }
            else{
            // Escape inside any sub menu goes back to the main menu; only Escape on the main menu
            // quits.
            LoadMainMenu();
            }

        }
        
    }
    public void Quit(){
        Application.Quit();
    }
    // This hides the mainmenu and displays the worldmenu
    public void Worldmenu(){
        state = 1;
        MainMenuUI.SetActive(false);
        WorldUI.SetActive(true);

    }
    public void TuturialsMenu(){
        state = 3;
        MainMenuUI.SetActive(false);
        Tuturials.SetActive(true);
    }
    // This hides the mainmenu and displays the levels menu
    public void LevelsUI(){
        state = 5;
        MainMenuUI.SetActive(false);
        Levels.SetActive(true);
    }
    // This hides the mainmenu and loads an additive scene called settings
    public void Settingsmenu(){
        state = 2;
        MainMenuUI.SetActive(false);
        backgrounddarker.SetActive(false);
        // Settings is a separate scene loaded on top of this one, so it has to be unloaded, not
        // deactivated.
        SceneManager.LoadScene("Settings",LoadSceneMode.Additive);
    }
    public void LoadExtras(){
        state = 4;
        MainMenuUI.SetActive(false);
        Extras.SetActive(true);
    }
    // Displays the mainmenu and generally loads up the mainmenu if you would abora certain option
    public void LoadMainMenu(){
        // The background is turned back on for every state, because the settings path turned it
        // off.
        MainMenuUI.SetActive(true);
        backgrounddarker.SetActive(true);
        if(state == 1){
            WorldUI.SetActive(false);
        }
        else if(state == 2){
            backgrounddarker.SetActive(true);
            SceneManager.UnloadScene("Settings");
        }
        else if(state == 3){
            Tuturials.SetActive(false);
        }
        else if(state == 4){
            Extras.SetActive(false);
        }
        else if(state == 5){
            Levels.SetActive(false);
        }

        // Reset last so that the branches above can still see which menu was open.
        state = 0;
    }

}
