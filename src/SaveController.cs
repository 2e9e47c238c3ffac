/*
 * Keeps the best distance in saveData.xml under the app's persistent data path. Start creates the
 * file with a distance of 0 if it is missing, loads it into XmlDoc and shows the stored value when
 * scoreLabel is set. SaveData compares sgGene.distance with the stored value, replaces it only
 * when higher and writes the whole document back. LoadData reads the distance node from the
 * in-memory document.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveController : MonoBehaviour
{
	public GameObject stage;
	public StageGenerator sgGene;

	public Text scoreLabel;

	private string FileLocation;
	private string FileName;

	private string TemplateLocation;
	private int saveDistance;

	private XmlDocument XmlDoc = new XmlDocument();

	// Use this for initialization
	void Start()
	{
		//ステージを取得
		stage = GameObject.FindGameObjectWithTag("StageGene");
		//取得したオブジェクトにアタッチされているget
		sgGene = stage.GetComponent<StageGenerator>();

		FileLocation = Application.persistentDataPath + "/";
		FileName = "saveData.xml";

		//doc＞savedata＞distance ファイルがあるかどうか
		if (!File.Exists(FileLocation + FileName))
		{
			CreateXML();
		}

		// With no resolver, external resources are not fetched while the file is parsed.
		XmlDoc.XmlResolver = null;
		XmlDoc.Load(Path.Combine(FileLocation, FileName));

		if (scoreLabel)
		{
			LoadData();
		}
	}

	//ドキュメントXML作成
	void CreateXML()
	{
		StreamWriter writer;
		// Any existing file is deleted first, and the new file holds a bare savedata root with a
		// distance of 0.
		FileInfo t = new FileInfo(FileLocation + FileName);

		if (!t.Exists)
		{
			writer = t.CreateText();
		}
		else
		{
			t.Delete();
			writer = t.CreateText();
		}
		writer.Write("<savedata><distance>0</distance></savedata>");
		writer.Close();
		Debug.Log("File written.");
	}

	public void SaveData()
	{
		print(FileLocation + FileName);

		// FirstChild is the savedata root because the file is written with no XML declaration.
		XmlNode rootNode = XmlDoc.FirstChild;
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			int leadDistance;//保存済みの記録
			int retDistance;//現在の記録

			string nodeName = node.Name;
			switch (nodeName)
			{
				case "distance":
					//保存済みのプレイヤーの記録をintにする
					leadDistance = (int)LoadData();
					retDistance = sgGene.distance;
					//デバッグ用
					print(leadDistance);
					print(retDistance);

					//記録が更新されている場合
					if (retDistance > leadDistance)
					{
						print("SAVE");
						node.InnerText = sgGene.distance.ToString();
					}
					break;

				case "test":
					node.InnerText = "TEST";
					break;

				default:
					break;
			}
		}
		XmlDoc.Save(Path.Combine(FileLocation, FileName));
	}

	public float LoadData()
	{
		float retDistance = 0f;
		XmlNode rootNode = XmlDoc.FirstChild;
		foreach (XmlNode node in rootNode.ChildNodes)
		{
			string nodeName = node.Name;
			switch (nodeName)
			{
				//記録して
				case "distance":
					// The stored text is parsed as a float; for example, "12.7" becomes 12.7.
					retDistance = System.Convert.ToSingle(node.InnerText);
					break;

				default:
					break;
			}
		}

		if (scoreLabel)
		{
			//距離を表示する
			scoreLabel.text = retDistance + "m";
		}
		//プレイヤーの距離
		return retDistance;
	}
}
