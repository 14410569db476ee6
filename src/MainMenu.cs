using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using TMPro;
using System;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public GameObject scrollContent;
    public GameObject projectNameText;
    public TMP_InputField projectName;
    public GameObject ProjectList;
    public GameObject EditingUI;
    public TMP_InputField RenameProject;
    public Button SaveChangesButton;
    public string ProjectInEditing;
    public Animator fade;
    public Toggle particles;
    public GameObject settings;

    public void LoadSettings()
    {
        settings.SetActive(true);
        // Throws if the settings folder or file does not exist yet. Only the exact text "True"
        // turns particles on; anything else, including an empty file, turns them off.
        var p = new StreamReader(Application.persistentDataPath+"/settings/particles.txt");
        string text = p.ReadToEnd();
        p.Close();
        Debug.Log(text);
        if(text == "True")
        {
            particles.isOn = true;
        }
        else
        {
            particles.isOn = false;
        }
    }
    public void SaveSettings()
    {
        var p = new StreamWriter(Application.persistentDataPath + "/settings/particles.txt");
        p.AutoFlush = true;
        // bool.ToString gives "True" or "False", which is the form LoadSettings compares against.
        p.Write(particles.isOn.ToString());
        Debug.Log(particles.isOn.ToString());
        p.Close();
        settings.SetActive(false);
    }

    void Start()
    {
        // Clears the remembered project on every menu start, so the next scene sees an empty name
        // until SelectProject writes one.
        string project = Application.persistentDataPath + "/settings/project.txt";
        Debug.Log(Application.persistentDataPath);
        var s = new StreamWriter(project);
        s.AutoFlush = true;
        s.Write("");
        s.Close();
        GetFiles();
        ProjectList.SetActive(true);
        EditingUI.SetActive(false);
    }

    void GetFiles()
    {
        ProjectList.SetActive(true);
        EditingUI.SetActive(false);
        var d = new DirectoryInfo(Application.persistentDataPath + "/projects");
        // The pattern "*.json*" also matches names that merely contain ".json", such as
        // "a.json.bak". OrderBy is oldest first, and the reverse below puts the newest at the top.
        var files = d.GetFiles("*.json*").OrderBy(p => p.LastWriteTime).ToArray();
        Array.Reverse(files);
        foreach (var file in files)
        {
            GameObject prfb = Instantiate(projectNameText, transform.position, Quaternion.identity); //Create Project UI
            // Drops the last five characters, the length of ".json", so "Level1.json" is shown as
            // "Level1". Assumes the name ends in ".json".
            prfb.GetComponent<TMP_Text>().text = file.Name.Substring(0, file.Name.Length - 5);
            prfb.transform.parent = scrollContent.transform;
            prfb.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
            GameObject button = prfb.transform.GetChild(0).gameObject;
            GameObject Edits = prfb.transform.GetChild(1).gameObject;
            // The lambda captures the loop variable, and C# foreach gives each iteration its own
            // copy, so each button keeps its own file name.
            button.GetComponent<Button>().onClick.AddListener(() => SelectProject(file.Name));
            Edits.GetComponent<Button>().onClick.AddListener(() => EditProject(file.Name));
        }
    }
    public void CreateNewProject()
    {
        string FilePath = Application.persistentDataPath + "/projects/" + projectName.text + ".json";
        if (!File.Exists(FilePath))
        {
            if (projectName.text.Length >= 1)
            {
                var s = new StreamWriter(FilePath);
                s.AutoFlush = true;
                s.Write("{\"objects\":[]}"); //Creates a new file with the template for Unity to read later.
                projectName.text = "";
                s.Close();
            }
        }
        // Destroy runs at the end of the frame, so old entries remain in the hierarchy while
        // GetFiles adds the new ones.
        foreach (Transform child in scrollContent.transform)
        {
            Destroy(child.gameObject); //Destroys all the objects in the list
        }
        GetFiles(); //Recreates all the objects in the list
    }

    public void SelectProject(string name) //Launches the selected project
    {
        var p = new StreamWriter(Application.persistentDataPath + "/settings/project.txt");
        p.AutoFlush = true;
        p.Write(name);
        p.Close();
        StartCoroutine(LoadProject());
    }
    IEnumerator LoadProject()
    {
        fade.SetTrigger("fade");
        // Waits one second so the fade animation can play before the scene switch.
        yield return new WaitForSeconds(1);
        // Loads the scene after this one in build order, so that scene must exist in the build
        // settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void EditProject(string name)
    {
        //Enables editing UI, shows project name, and prepares the script for renaming or deleting the project
        ProjectList.SetActive(false);
        EditingUI.SetActive(true);
        RenameProject.text = name.Substring(0, name.Length - 5);
        ProjectInEditing = name;
    }
    public void SaveChanges()
    {

        // A name that another project has already leaves both projects as they are; the file
        // system decides, so a change of letter case alone still renames where it allows that.
        // RenameProject.text is used as typed, so an empty box gives ".json".
        try
        {
            File.Move(Application.persistentDataPath + "/projects/" + ProjectInEditing, Application.persistentDataPath + "/projects/" + RenameProject.text+".json"); //Renames the project file
        }
        catch (IOException)
        {
        }

        ProjectList.SetActive(true);
        EditingUI.SetActive(false);

        foreach (Transform child in scrollContent.transform)
        {
            Destroy(child.gameObject); //Destroys all the objects in the list
        }
        GetFiles(); //Recreates all the objects in the list
    }
    public void DeleteProject()
    {
        File.Delete(Application.persistentDataPath + "/projects/" + ProjectInEditing); //Deletes the project inside the folder

        foreach (Transform child in scrollContent.transform)
        {
            Destroy(child.gameObject); //Destroys all the objects in the list
        }
        GetFiles(); //Recreates all the objects in the list
    }
    public void CopyProject()
    {
        // ProjectInEditing still ends in ".json", so the copy is "Copy of Name.json". A second
        // copy leaves the first one as it is.
        if (!File.Exists(Application.persistentDataPath + "/projects/Copy of " + ProjectInEditing))
        {
            File.Copy(Application.persistentDataPath + "/projects/" + ProjectInEditing, Application.persistentDataPath + "/projects/Copy of " + ProjectInEditing); //Copies the project
        }

        foreach (Transform child in scrollContent.transform)
        {
            Destroy(child.gameObject); //Destroys all the objects in the list
        }
        GetFiles(); //Recreates all the objects in the list
    }

    public void Quit()
    {
        Application.Quit();
    }
}
