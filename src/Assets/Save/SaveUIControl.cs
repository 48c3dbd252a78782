/*
 * Builds the save-selection panel, with one button per readable save file in Save.Directory plus a
 * new-game button. Clicking a save button stores its name in the shared Save's datas.savename and
 * opens the operation panel, whose delete button is rewired to that save. Creating or deleting a
 * save rebuilds the whole list, and the list is also rebuilt on each OnEnable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.IO;
using System.Collections.Generic;
using FishTools.SaveTool;
using FishTools.EasyUI;

public class SaveUIControl : MonoBehaviour
{
    // 面板组件
    public GameObject saveGroup;
    public Button btnPrefab;
    public Button btn_addNew;
    public LayerPanel save_Operation;
    public TextMeshProUGUI save_Operation_text;
    public Button btn_save_delete;

    [Tooltip("存档文件")] public List<string> nameList;

    public Save save => MG.SAVE;

    private void OnEnable()
    {
        CreateSaveUI();
    }

    // 创建一个存档（新游戏，或保存现在）
    public string CreateNewSave()
    {
        // With two names already listed, the name is "save2_" followed by the current local time.
        // Two creations in the same second with the same count give the same name, and an existing
        // name is returned without writing a file.
        string name = $"save{nameList.Count}_{System.DateTime.Now.ToString("yyyyMMdd_HHmmss")}";
        if (!nameList.Contains(name))
        {
            SaveSystem.SaveToJson(Save.GetPath(name), new Save.Datas(name));
            save.datas.savename = name;
        }
        return name;
    }
    // 删除一个存档
    public void DeleteSave(string savename)
    {
        SaveSystem.DeleteJSON(Save.GetPath(savename));
    }

    // 面板的存档显示生成
    public void CreateSaveUI()
    {
        // 防止组件未赋值报错
        if (btnPrefab == null || btn_addNew == null)
        {
            return;
        }
        //每次清空重新计算
        GetAllPathList();
        //清理旧的
        foreach (var bt in saveGroup.GetComponentsInChildren<Button>())
        {
            Object.Destroy(bt.gameObject);
        }

        //创建
        foreach (var savename in nameList)
        {
            var bt = Instantiate(btnPrefab, saveGroup.transform);
            bt.name = "btn_" + savename;
            bt.GetComponentInChildren<TextMeshProUGUI>().text = savename;
            bt.onClick.AddListener(() =>
            {
                save.datas.savename = savename;
                save_Operation_text.text = "存档：" + savename;

                // 操作存档
                save_Operation.Open();// 开启交互
                // Clearing the listeners each time means delete acts only on the save that was
                // clicked last.
                btn_save_delete.onClick.RemoveAllListeners();
                btn_save_delete.onClick.AddListener(() =>
                {
                    DeleteSave(savename);
                    CreateSaveUI();
                });

            });
        }
        // 添加新游戏
        {
            var bt = Instantiate(btn_addNew, saveGroup.transform);
            bt.name = "btn_addnew";
            bt.GetComponentInChildren<TextMeshProUGUI>().text = "新游戏";
            bt.onClick.AddListener(() =>
            {
                var name = CreateNewSave();
                save.datas.savename = name;
                CreateSaveUI();
            });
        }
    }

    // 获取存档数据
    public void GetAllPathList()
    {
        nameList = new List<string>();

        // Here Directory is System.IO.Directory. If there is no save folder, the list stays empty.
        if (!Directory.Exists(Save.Directory))
        {
            return;
        }

        foreach (string filePath in Directory.GetFiles(Save.Directory, "*.json"))
        {
            try
            {
                string json = System.IO.File.ReadAllText(filePath);
                Save.Datas data = JsonUtility.FromJson<Save.Datas>(json);

                // A file whose JSON parses with a non-empty savename is listed by its file name,
                // not by that field. Files that fail to read or parse are left out.
                if (data != null && !string.IsNullOrEmpty(data.savename))
                {
                    string fileName = Path.GetFileNameWithoutExtension(filePath);
                    nameList.Add(fileName);
                }
            }
            catch
            {
                // 忽略损坏存档
            }
        }
    }
}
