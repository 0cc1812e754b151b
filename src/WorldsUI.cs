using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Random = UnityEngine.Random;



/// <summary>
/// Lists the worlds saved under Saves six to a page and manages the new, open, delete, play and
/// preset panels.
/// </summary>
public class WorldsUI : MonoBehaviour
{
    // worldselecter only
    // if there is more than six worlds it will switch the page count with what the worlds are shown
    int page =1;

    // worldselecter only
    // saves the 6 buttons the player will see 
    List<GameObject> buttons = new List<GameObject>();

    public GameObject button;
    // Variables
    public GameObject NewWorldMenu;
    public GameObject NormalWorldMenu;
    public GameObject OpenWorldMenu;

    public TextMeshProUGUI field;
    public TMP_Dropdown presets;

    public GameObject deletebutton;
    public GameObject openbutton;
    public GameObject playbutton;
    public GameObject presetbutton;
    private string[] dirs;
    public GameObject pageswitcher;

    public TMP_Text pagetext;
    public TMP_Text text;
    private string worldname;



    private void Start() {
        // worldselecter only
        // It gets the worlds saved in the save directory and puts them in an array on where its called as the string array dirs
        // it also checks if a save folder exists if it doesnt it makes one
        string path =  Application.persistentDataPath + "/Saves/";
        if(Directory.Exists(path) == false){
            Directory.CreateDirectory(path);

        }
        dirs = Directory.GetDirectories(path);

        // A for loop goes through the dirs array and instantiates a button and assigns him an path and puts the button on an position and puts the worldname on the button
        // its also putting an event on the button that calls a function
        // there are up to 6 buttons on a page if there is less all i all other buttons turn off
        
        for(int i=0;i < dirs.Length;i++){
            GameObject but = Instantiate(button);
            // World buttons go under child 1; DeleteWorld relies on this and removes only children
            // from index 3 on, so the first three children must stay fixed.
            but.transform.SetParent(this.transform.GetChild(1));
            if(dirs.Length <= 6){
                but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(0,260 - i * 80,0));

            }
            else{
            pageswitcher.SetActive(true);
            page =1;
            // On every page the rows restart at the top with i%6, and Pageselect shows only the
            // current page's six.
            but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(0,260 - (i%6) * 80,0));
            
            }
            but.GetComponent<RectTransform>().localScale = new Vector3(.65f,.65f,.65f);
            buttons.Add(but);
            // The copy is taken inside the loop so that every listener keeps its own folder path.
            int f=i;
                but.GetComponentInChildren<TextMeshProUGUI>().text = Path.GetFileName(dirs[i]);
            but.GetComponent<Button>().onClick.AddListener(delegate{OpenworldMenu(dirs[f]); });
            // Every button starts hidden so that Pageselect decides which ones are visible.
            but.SetActive(false);
        }
        // the pages get displayed on the Pageselect function
        Pageselect();

        // reload presetts reloads the preset names into the preset dropdown
        reloadpresets();
    }
    // reload the presets
    private void reloadpresets(){
        // worldselecter only
        // It gets the presets saveed in the presets directory and puts them in the presets string array
        // it also checks if a preset folder exists if it doesnt it makes one
        string dir =  Application.persistentDataPath + "/presets/";
        if(Directory.Exists(dir) == false){
            Directory.CreateDirectory(dir);

        }
        string[] presetdirs = Directory.GetDirectories(dir);
        presets.ClearOptions();
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        // Standard is always option 0 and has no folder; Addworld treats it as an empty world.
        options.Add(new TMP_Dropdown.OptionData("Standard"));
                for(int i=0;i < presetdirs.Length;i++){
                    options.Add(new TMP_Dropdown.OptionData(Path.GetFileName(presetdirs[i])));
                }
        presets.AddOptions(options);
    }
    // this function loads the lwvel and puts the name of the world in the player prefs so the world loader can access it 
    // the id would be the name of the world you would load
    // the playmode would be if you want to edit or play
    public void Loadworld(string id,int playmode){
        // The Main scene reads the mode and world name from PlayerPrefs; mode 0 opens the world
        // and mode 1 plays it.
        PlayerPrefs.SetInt("mode",playmode);
        PlayerPrefs.SetString("worldname",Path.GetFileName(id));
        SceneManager.LoadScene("Main");
    

    }


    // the two functions pageup and pagedown switch up the page count and than put it on pageselect
    public void pageup(){
        page ++;
        // Wraps from the last page back to 1; with 13 worlds there are 3 pages.
        if(page == Mathf.CeilToInt(buttons.Count /6f) + 1){
          page = 1;
        } 
        
        Pageselect();
    }
    public void pagedown(){
       page --;
        if(page == 0){
            page = Mathf.CeilToInt(buttons.Count /6f);
        }
        Pageselect();
    }
    // the function pagesselect handles the text on the bottom of every page to show how many pages there are and what page the player is currently on
    // and if there are more than 6 worlds it shows the correct worlds
    public void Pageselect(){
        if(buttons.Count > 0){
        // With 7 worlds this shows 1/2 on the first page and 2/2 on the second.
        pagetext.text = page.ToString() + "/" + Mathf.CeilToInt(buttons.Count /6f).ToString();
        foreach(GameObject but in buttons){
            but.SetActive(false);
        }
        for(int i =0;i < 6;i ++){
            // The last page may hold fewer than six worlds, so indexes past the end are skipped.
            if(buttons.Count > (page-1)*6 + i){
            buttons[(page-1)*6 + i].SetActive(true);
            }
        }
        }
        else{
             pagetext.text = "0/0";
        }




    }
    // each of these three functions switch the the state of the display from one to another\
    // the newworldMenu displays the menu where you can name a new world and select what preset you want to select and with the field (text field) it getst the "world name"
    public void AddworldMenu(){
        NewWorldMenu.SetActive(true);
        NormalWorldMenu.SetActive(false);

    }
    // The deleteworld function deletes the selected world if the player decides so. It also generally recreates the list of worlds because in the default version it wont refresh itself
    // with out closing it
    public void DeleteWorld(string id){
        // worldselecter only
        DirectoryInfo dir = new DirectoryInfo(id);
        // Directory.Delete without recursion needs an empty folder, so the files are deleted
        // first; a subfolder would still make it throw.
        foreach (FileInfo file in dir.GetFiles())
        {
            file.Delete();
        }
        Directory.Delete(id);
        NormalworldMenu();
        // Children 0 to 2 of this panel are fixed parts of the layout; everything from index 3 on
        // is an old world button.
        for(int i = 3; i < this.transform.GetChild(1).childCount;i++){
            
            Destroy(this.transform.GetChild(1).GetChild(i).gameObject);
            
        }
      



        string path =  Application.persistentDataPath + "/Saves/";
        if(Directory.Exists(path) == false){
            Directory.CreateDirectory(path);

        }
        dirs = Directory.GetDirectories(path);
        // worldselecter only
        buttons = new List<GameObject>();
        // The rebuilt list starts on page 1 however many worlds remain.
        page =1;
        for(int i=0;i < dirs.Length;i++){
            GameObject but = Instantiate(button);
            but.transform.SetParent(this.transform.GetChild(1));
            if(dirs.Length <= 6){
                but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(0,260 - i * 80,0));

            }
            else{
            pageswitcher.SetActive(true);
            page =1;
            but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(0,260 - (i%6) * 80,0));
            
            }
            but.GetComponent<RectTransform>().localScale = new Vector3(.65f,.65f,.65f);
            buttons.Add(but);
            int f=i;
                but.GetComponentInChildren<TextMeshProUGUI>().text = Path.GetFileName(dirs[i]);
            but.GetComponent<Button>().onClick.AddListener(delegate{OpenworldMenu(dirs[f]); });
            but.SetActive(false);
        }
        Pageselect();
    

    }
    // openworld displays the options for each world execpt the new worldbutton
    public void OpenworldMenu(string id){
        OpenWorldMenu.SetActive(true);
        text.text = Path.GetFileName(id);
        GameObject open = Instantiate(openbutton);
        open.GetComponent<Button>().onClick.AddListener(delegate{Loadworld(id,0); });
        open.transform.SetParent(this.transform.GetChild(0));
        GameObject delete = Instantiate(deletebutton);
        delete.transform.SetParent(this.transform.GetChild(0));
        delete.GetComponent<Button>().onClick.AddListener(delegate{DeleteWorld(id); });
        GameObject play = Instantiate(playbutton);
        play.transform.SetParent(this.transform.GetChild(0));
        play.GetComponent<Button>().onClick.AddListener(delegate{Loadworld(id,1); });

        GameObject addpresetbutton = Instantiate(presetbutton);
        addpresetbutton.transform.SetParent(this.transform.GetChild(0));
        addpresetbutton.GetComponent<Button>().onClick.AddListener(delegate{addpreset(id); });

        play.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(150,-40,0));
        delete.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(-150,40,0));
            open.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(-150,-40,0));
            addpresetbutton.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(150,40,0));
        play.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        delete.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
            open.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
            addpresetbutton.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
        NormalWorldMenu.SetActive(false);
    }
    /// <summary>
    /// Overwrites any preset that has the world's folder name with a flat copy of the world's
    /// files.
    /// </summary>
    public void addpreset(string worldname){
        DirectoryInfo d = new DirectoryInfo(worldname);
        FileInfo[] Files = d.GetFiles();
        if(Directory.Exists( Application.persistentDataPath + "/presets/" + d.Name + "/")){
            Directory.Delete(Application.persistentDataPath + "/presets/" + d.Name +"/", true);
        }
        Directory.CreateDirectory( Application.persistentDataPath + "/presets/" + d.Name +"/");
         foreach(FileInfo file in Files)
            {
         
                string tempPath = System.IO.Path.Combine( Application.persistentDataPath + "/presets/" + d.Name +"/", file.Name);
                file.CopyTo(tempPath, false);
              }
              reloadpresets();

    }

     public void NormalworldMenu(){
            // Children 0 and 1 of this panel stay; the rest are the action buttons created by
            // OpenworldMenu.
            for(int i = 2; i < this.transform.GetChild(0).childCount;i++){
            
            Destroy(this.transform.GetChild(0).GetChild(i).gameObject);
            
        }
        NewWorldMenu.SetActive(false);
        OpenWorldMenu.SetActive(false);

        NormalWorldMenu.SetActive(true);

    }

    


       // addworld adds the world if the player creates one withs a name that is already there it will add (copy) to display this. I didnt want to add an popup that you
       // cant click a already avaiable
       // it loads in a preset based with basing on what preset the player selects in the dropdown
       // the preset should be saved in presets/
    public void Addworld(){
        worldname = field.text;
        int count = 0;
       foreach(char letter in worldname.ToCharArray())
        {
         if(letter == ' '){
            count ++;
         }
 
        }
        // A name made only of spaces plus one more character becomes No Name; the field text seems
        // to end in one extra character, which this count allows for.
        if(worldname.Length == count + 1){
            worldname = "No Name";
        }
        
        // Adds (copy) until the name is free, so "a" becomes "a(copy)" and then "a(copy)(copy)".
        while(true){
        if(Directory.Exists( Application.persistentDataPath + "/Saves/" + worldname) == false){
            Directory.CreateDirectory( Application.persistentDataPath + "/Saves/" + worldname);
            if(presets.options[presets.value].text != "Standard"){
            DirectoryInfo d = new DirectoryInfo(Application.persistentDataPath + "/presets/" + presets.options[presets.value].text);
            FileInfo[] Files = d.GetFiles();
            foreach(FileInfo file in Files)
            {
         
                string tempPath = System.IO.Path.Combine(Application.persistentDataPath + "/Saves/" + worldname, file.Name);
                file.CopyTo(tempPath, false);
              }
           
            }
            
             // The new world opens at once in mode 0.
             Loadworld(worldname,0);
            
            return;
            
        }
        worldname = worldname + "(copy)";
        }

    }
   
}
