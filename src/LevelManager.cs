/*
 * Builds the level from choices saved in PlayerPrefs: five section numbers pick Resources prefabs
 * to spawn, and a colour-set number picks a colorData row whose colours go onto the shared
 * materials. Each number is saved on first pick, so the same layout and colours return until those
 * keys are cleared.
 */
using System;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public Material blockMaterial1;
    public Material blockMaterial2;
    public Material edgeMaterial;
    public Material edge2Material;
    public Material floorMaterial;
    public Material shieldMaterial;

    public TextAsset colorData;

	void Awake()
	{
		for (int i = 0; i < 5; ++i)
		{
            int section;
            // GetInt gives 0 for a missing key, so 0 means unchosen. The cast truncates, so picks
            // run 1 to 22, or 23 only if Range returns its upper bound exactly.
            if (PlayerPrefs.GetInt("section" + i) == 0)
            {
                
                section = (int)UnityEngine.Random.Range(1f, 23f);
                PlayerPrefs.SetInt("section" + i, section);
                    PlayerPrefs.Save();
            }
            else
            {
                
                section = PlayerPrefs.GetInt("section" + i);
            }


            GameObject go = new GameObject();
            // Sections sit 17 units apart along z; for example, slot 3 is at this object's z plus
            // 51.
            go.transform.position = new Vector3 (transform.position.x, transform.position.y, transform.position.z + (i * 17));
            
            Instantiate( Resources.Load("EnemyPrefabs/Sections/Group" + section), go.transform);

        }

        int color;
        if (PlayerPrefs.GetInt("colorset") == 0)
        {
            // The first level always uses colour set 2.
            if (PlayerPrefs.GetInt("currentLevel") <= 1)
            {
                color = 2;
            }
            else
            {
				color = (int)UnityEngine.Random.Range(1f, 10f);
            }
            PlayerPrefs.SetInt("colorset", color);
			PlayerPrefs.Save();
        }
        else
        {
            color = PlayerPrefs.GetInt("colorset");
        }
        
        
        string[] rowString = new[] {"0","ffffff","ffffff","ffffff","ffffff"};

        string[] rows = colorData.text.Split(';');
        
        
        // This skips the last piece, which is empty after a trailing ';'. With no match, rowString
        // keeps the last row scanned.
        for (int i = 0; i < rows.Length - 1; ++i)
        {
            rowString = rows[i].Split(',');

            if (Int32.Parse(rowString[0]) == color)
            {
                Debug.Log("TC - found match");
                break;
            }
        }
        


        Color block1 = Color.white;
        Color block2 = Color.white;
        Color floor = Color.white;
        Color edge = Color.white;
        // The row fields are id, block 1, block 2, floor and edge, and the edge colour feeds both
        // edge materials.
        ColorUtility.TryParseHtmlString("#" + rowString[1], out block1);
        ColorUtility.TryParseHtmlString("#" + rowString[2], out block2);
        ColorUtility.TryParseHtmlString("#" + rowString[3], out floor);
        ColorUtility.TryParseHtmlString("#" + rowString[4], out edge);
        
        
        blockMaterial1.SetColor("_Color", block1);
        blockMaterial2.SetColor("_Color", block2);
        edgeMaterial.SetColor("_Color", edge);
        edge2Material.SetColor("_Color", edge);
        floorMaterial.SetColor("_Color", floor);
    }
}
