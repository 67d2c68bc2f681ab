/*
 * Runs a demo screen that inserts, lists, updates and deletes rows of a DynamicItem table through
 * an EasySQLiteManager. Start scales the resolution, creates the table if it is missing and loads
 * the rows. OnGUI queries the table again on every call, draws each row with its own stock box and
 * Update and Delete buttons, and reads the Id, ItemName and Stock fields that InsertRecord uses.
 * The id, itemName and count fields hold that typed text between GUI calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions; 

public class DemoEasySQLiteDynamicController : MonoBehaviour {
    // Use this for initialization
	void Start () { 
        // Caps the width near 480 pixels: a 960-wide screen gives 0.5 and a 480x270 resolution,
        // while a 320-wide screen gives 1.5, which is capped to 1 and keeps its native size.
        screenRate = 480.0f / Screen.width;
        Debug.Log("screenRate" + screenRate);
        if (screenRate > 1f)
        {
            screenRate = 1f;
        } 
        int screenWidth = (int)(Screen.width * screenRate);
        int screenHeight = (int)(Screen.height * screenRate);
        // Sets full screen at a 15 Hz refresh rate.
        Screen.SetResolution(screenWidth, screenHeight, true, 15); 
        // The table is created only on first run, so existing rows persist between sessions.
        if (!dynamicDB.ExistTable<DynamicItem>())
        {
            CreateTable();
        }
        UpdateList();
	} 
    // Create SQLite Table.
    void CreateTable()
    {
        string _sql = "CREATE TABLE \"DynamicItem\" (\"id\" INTEGER PRIMARY KEY NOT NULL, \"name\" Text,\"count\" INTEGER)";      
        dynamicDB.ExecuteNonQuery(_sql);
    }

    // Insert Records in Table 
    void InsertRecord()
    {
        DynamicItem item = new DynamicItem();
        // Inserts only when id and count hold whole-number text; empty text or text with a dot
        // inserts nothing.
        int newId, newCount;
        if (!int.TryParse(id, out newId) || !int.TryParse(count, out newCount))
        {
            return;
        }
        item.id = newId;
        item.name = itemName;
        item.count = newCount;
        // The id column is the primary key, so an id that is already stored is passed to the
        // manager as a duplicate key.
        dynamicDB.Insert<DynamicItem>(item);
    }
    // Delete Records in Table 
    void DeleteRecord(DynamicItem item)
    {
        dynamicDB.Delete<DynamicItem>(item);
    }
    // Update Records in Table 
    void UpdateRecord(DynamicItem item)
    {
        dynamicDB.UpdateRecord<DynamicItem>(item);
    }
    // Fetching Data from SQLite table
    List<DynamicItem> QueryRecord()
    {
        return dynamicDB.Select<DynamicItem>("Select * from DynamicItem");
    }

    private class DynamicItem
    { 
        /// <summary>
        /// Marks id as the key the manager uses to match rows for Update and Delete.
        /// </summary>
        [EasySQLiteManager.PrimaryKey]
        public int id { get; set; }
        public string name { get; set; }
        public int count { get; set; } 
    }
    // Create Input fields and Tables view for demonstrating Insert update delete
    void OnGUI()
    {
        GUI.Box(new Rect(50, 30, 400, 700), string.Empty);
        GUI.BeginGroup(new Rect(60, 40, 380, 600));
        list = QueryRecord();
        for (int i = 0; i < list.Count; i++)
        {
            GUI.Label(new Rect(10, i * 25, 100, 20), list[i].id.ToString());
            GUI.Label(new Rect(40, i * 25, 100, 20), list[i].name);
            GUI.Label(new Rect(130, i * 25, 150, 20), list[i].count.ToString());
            if (countList[i] == null)
            {
                countList[i] = string.Empty;
            }
            // Strips every character except digits and dots from the row's stock box, so "1a2"
            // becomes "12".
            countList[i] = Regex.Replace(GUI.TextArea(new Rect(300, i * 25, 60, 20), countList[i]), "[^.0-9]", string.Empty);
            // Delete is only checked when Update was not pressed in the same event.
            if (GUI.Button(new Rect(230, i * 25, 60, 20), "Update"))
            {
                // Empty text or text with a dot keeps the stored stock.
                int stock;
                list[i].count = int.TryParse(countList[i], out stock) ? stock : list[i].count;
                UpdateRecord(list[i]);
                Clear();
            }
            else if (GUI.Button(new Rect(160, i * 25, 60, 20), "Delete"))
            {
                DeleteRecord(list[i]);
            }
        }
        GUI.EndGroup();
        GUI.Label(new Rect(100, 300, 100, 20), "Id: "); 
        // Same filter as the row boxes, so letters can never reach InsertRecord.
        id = Regex.Replace(GUI.TextArea(new Rect(200, 300, 100, 20), id), "[^.0-9]", string.Empty);
        GUI.Label(new Rect(100, 320, 100, 100), "ItemName: ");
        // Limits the item name to 20 characters.
        itemName = GUI.TextArea(new Rect(200, 320, 100, 20), itemName,20);
        GUI.Label(new Rect(100, 340, 100, 100), "Stock");
        count = Regex.Replace(GUI.TextArea(new Rect(200, 340, 100, 20), count), "[^.0-9]", string.Empty);

        if (GUI.Button(new Rect(140, 400, 100, 40), "Insert"))
        {
            InsertRecord();
            // Refreshing after an insert also replaces countList with a new array, which drops any
            // stock text typed in the row boxes.
            UpdateList();
            Clear(); 
        }
        GUI.contentColor = Color.yellow;
        GUI.Label(new Rect(135, 265, 180, 30), "Please input all fields");

        for (int i = 0; i < list.Count; i++)
        {
            // Compares text, so a typed "07" does not match a stored id of 7.
            if (list[i].id.ToString() == id)
            {
                GUI.Label(new Rect(300, 180, 150, 30), "Id already exist");                 
            }
        }
    }
    // Clear UI fields
    void Clear()
    {
        id = string.Empty;
        itemName = string.Empty;
        count = string.Empty;
    } 
    // Update SQLite List
    void UpdateList()
    {
        list = QueryRecord(); 
        // Holds one stock text per row, sized to the row count at this call.
        countList = new string[list.Count];  
    } 
    public EasySQLiteManager dynamicDB;  
    string[] countList;
    string itemName = string.Empty;
    string count = string.Empty;
    string id = string.Empty; 
    List<DynamicItem> list;
    float screenRate;
}
