/*
 * Builds the level picker: each subfolder of the streaming assets Levels folder becomes a scaled
 * button labelled with the folder name, laid out in rows of nine. Clicking a button calls
 * LoadLevel, which stores mode 2 and the folder name in PlayerPrefs and then switches to the
 * PlayALevel scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Random = UnityEngine.Random;



public class LevelsUI : MonoBehaviour
{   
    List<GameObject> buttons = new List<GameObject>();
    public GameObject button;
    private string[] dirs;
    


    private void Start() {
        string path =  Application.streamingAssetsPath + "/Levels/";
        if(Directory.Exists(path) == true){
            dirs = Directory.GetDirectories(path);

    

      
        for(int i=0;i < dirs.Length;i++){
            GameObject but = Instantiate(button);
            but.transform.SetParent(this.transform);
            if(dirs.Length <= 9){
            but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(-700 + i * 175,275,0));
            }
            else{
                // i/9 is integer division, so the row is floor(i/9). For i = 10 the button goes to
                // column 1, row 1: x = -525, y = 100.
                but.GetComponent<RectTransform>().position = transform.TransformPoint(new Vector3(-700 + (i%9) * 175,275-Mathf.CeilToInt(i/9) * 175,0));

            }
            but.GetComponent<RectTransform>().localScale = new Vector3(1.5f,1.5f,1.5f);
            buttons.Add(but);
            // The delegate needs its own copy of i, because the for variable is shared across
            // iterations and would read dirs.Length after the loop.
            int f=i;
                but.GetComponentInChildren<TextMeshProUGUI>().text = Path.GetFileName(dirs[i]);
            but.GetComponent<Button>().onClick.AddListener(delegate{LoadLevel(dirs[f]); });

        }
    
        }
    }
    public void LoadLevel(string levelname){
        PlayerPrefs.SetInt("mode",2);
        PlayerPrefs.SetString("worldname",Path.GetFileName(levelname));
        SceneManager.LoadScene("PlayALevel");
    

    }


    private void Update() {
        

        
    }
}
