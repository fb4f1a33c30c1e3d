/*
 * Holds a piece's color and type number. SetColor only records the change, and the next Update
 * writes it to the material.
 */
using UnityEngine;

public class TPieceController : MonoBehaviour
{
    public Color color = Color.red;
    public int type = 0;
    /// <summary>
    /// Cleared after the material update so each change is written once.
    /// </summary>
    bool color_changed;

    void Start()
    {
        GetComponent<MeshRenderer>().material.color = color;
    }

    public void SetColor(Color new_color, int new_type) {
        this.color = new_color;
        this.type = new_type;
        this.color_changed = true;
    }

    // Update is called once per frame
    void Update()
    {
        if(color_changed) {
            GetComponent<MeshRenderer>().material.color = color;
            color_changed = false;
        }
    }
}
