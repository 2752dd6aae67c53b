/*
 * An editor-side tool that downloads a numbered range of dictionary pages and saves each page both
 * raw and as a nine-line text extract. Update starts one download coroutine per frame while fewer
 * than 50 are in flight and ids stay below 36205, so ids 36000 to 36204 are fetched once each.
 * FGet_List tracks the ids in flight. Awake separately loads a Dict section from an ini text asset
 * into a lookup table and a key list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class TTools_Manger : MonoBehaviour {
 private Dictionary<string, string> FDict = new Dictionary<string, string>();
 private Dictionary<string, string> FOld_Dict = new Dictionary<string, string>();
 private Dictionary<string, string> FNew_Dict = new Dictionary<string, string>();
 private Button Get_Words_Button;
 /// <summary>
 /// The next id to request, advanced once for each download started.
 /// </summary>
 private int FGetId = 36000;
 private Text Get_Words_Text;
 private List<int> FGet_List = new List<int>();
 private List<string> FDict_List;
 private List<string> FGet_Words_List;
 private string FIni_Str;

 private void Awake() {
  FDict_List = new List<string>();
  FGet_Words_List = new List<string>();
  IniFile ini;
  TextAsset ta = Resources.Load<TextAsset>(string.Format("Text/zh_TW/Dict", TGameData.Instance.LanguageFolder));
  ini = new IniFile();
  if (ta != null) {
   ini.Load(ta, false);
  }

  IniFile.IniSection sec = ini.GetSection("Dict");
  foreach (IniFile.IniSection.IniKey key in sec.Keys) {
   // When a key name repeats, its first value is kept.
   if (!FDict.ContainsKey(key.Name)) {
    FDict.Add(key.Name, key.Value);
    FDict_List.Add(key.Name);
   }
  }
 }

 private void Start() {}

 private void Update() {
  if (FGet_List.Count < 50 && FGetId < 36205) {
   StartCoroutine(OnCoroutine_Get_Words(FGetId));
   FGetId++;
  }
 }

 private string StripHtml(string source) {
  // Removes tags, then removes lines that are blank or whitespace only.
  string re = Regex.Replace(source, "<[^>]*>", string.Empty);
  re = Regex.Replace(re, @"^\s*$\n", string.Empty, RegexOptions.Multiline);
  return re;
 }

 private System.Collections.IEnumerator OnCoroutine_Get_Words(int _id) {
  FGet_List.Add(_id);

  string _url = string.Format("http://idiom.wlps.kl.edu.tw/&id={0}", _id);
  WWW www = new WWW(_url);
  yield return www;
  if (www.error == null) {
   try {
    string _start = Encoding.UTF8.GetString(www.bytes, 0, www.bytes.Length);
    string _html = StripHtml(_start);
    // Files are grouped by thousands: id 36123 goes into folder 36000.
    string _txt_path = Application.dataPath + string.Format("/Forth/_text_temp/{0}/{1}.txt", (_id / 1000) * 1000, _id);
    string _dir = Path.GetDirectoryName(_txt_path);
    if (!Directory.Exists(_dir)) {
     Directory.CreateDirectory(_dir);
    }
    string _html_path = Application.dataPath + string.Format("/Forth/_html_temp/{0}/{1}.html", (_id / 1000) * 1000, _id);
    _dir = Path.GetDirectoryName(_html_path);
    if (!Directory.Exists(_dir)) {
     Directory.CreateDirectory(_dir);
    }

    int[] ins = new int[10];
    string[] outs = new string[] {
     string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
    };

    // Start positions of ten headings in the stripped text, each -1 if not found. The last one
    // only marks where the final section ends.
    ins[0] = _html.IndexOf("\n\t詞目\n");
    ins[1] = _html.IndexOf("\n\t拼音\n");
    ins[2] = _html.IndexOf("\n\t\t注音\n");
    ins[3] = _html.IndexOf("\n\t相似詞\n");
    ins[4] = _html.IndexOf("\n\t相反詞\n");
    ins[5] = _html.IndexOf("\n\t出處\n");
    ins[6] = _html.IndexOf("\n\t釋義\n");
    ins[7] = _html.IndexOf("\n\t例句\n");
    ins[8] = _html.IndexOf("\n\t用法\n");
    ins[9] = _html.IndexOf("\n萌典");
    
    int idx0 = 0;
    int idx1 = 0;
    // Each found heading's text runs from just past its marker to the next later marker found, or
    // to the end of the text. The added offset equals the marker's length: 5, or 6 for the longer
    // markers 2 to 4. Example: marker 0 at 10 and marker 1 at 40 give a 25-character field.
    for (int i = 0; i < 9; i++) {
     if (ins[i] == -1) {
      continue;
     }
     
     if (i == 2) {
      if (ins[i] != -1) {
       idx0 = ins[i] += 6;
      }
     } else if (i == 3 || i == 4) {
      if (ins[i] != -1) {
       idx0 = ins[i] += 6;
      }
     } else {
      if (ins[i] != -1) {
       idx0 = ins[i] += 5;
      }
     }

     idx1 = _html.Length;
     for (int j = i + 1; j < 10; j++) {
      if (ins[j] != -1) {
       idx1 = ins[j];
       break;
      }
     }
     
     outs[i] = _html.Substring(idx0, idx1 - idx0);
    }

    // Tabs and carriage returns are dropped and newlines become a literal backslash-n, so each
    // field fits on one line. Two fixed trailing phrases are also removed.
    for (int i = 0; i < 9; i++) {
     outs[i] = outs[i].Replace("\t", string.Empty);
     outs[i] = outs[i].Replace("\n", "\\n");
     outs[i] = outs[i].Replace("\r", string.Empty);
     outs[i] = outs[i].Replace("\\n成語故事", string.Empty);
     outs[i] = outs[i].Replace("\\n成語典故影片", string.Empty);
    }
    
    File.WriteAllText(_html_path, _start);
    // Writes nine fields in heading order, one per line; headings that were not found become blank
    // lines.
    File.WriteAllText(_txt_path, outs[0] + "\n" + 
     outs[1] + "\n" + 
     outs[2] + "\n" + 
     outs[3] + "\n" + 
     outs[4] + "\n" + 
     outs[5] + "\n" + 
     outs[6] + "\n" + 
     outs[7] + "\n" + 
     outs[8]);
    Debug.Log("Get " + _id + " OK!!!");
   } catch (System.Exception e) {
    Debug.LogError("Get " + _id + " Error!!! " + e.Message);
   }
  } else {
   Debug.LogError("Get " + _id + " Error!!!");
  }

  // Runs after success and failure alike, so the id always leaves the in-flight list and Update
  // can start another download.
  www.Dispose();
  FGet_List.Remove(_id);
 }
}
