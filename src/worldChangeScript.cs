/*
 * Shows or hides a model while its object overlaps a trigger tagged WorldSphere: heaven objects
 * appear inside it and others disappear, and leaving reverses this. Trees appear inside
 * regardless, and hide on leaving.
 */
using UnityEngine;
using PELDATOR.Structures;
public class worldChangeScript : MonoBehaviour
{
    public bool isHeaven;
    public GameObject render;
    public bool tree;
    StructureView buildingView;
    // Start is called before the first frame update
    void Start()
    {
        if (!tree) {
            buildingView = GetComponent<StructureView>();
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.tag == "WorldSphere") {
            if (tree) {
                render.SetActive(true);
            }
            else {
                // Buildings being placed are left unchanged; non-tree objects need a
                // StructureView, read once in Start.
                if (!buildingView.isBeingPlaced) {
                    if (isHeaven) {
                        render.SetActive(true);
                    }
                    if (!isHeaven) {
                            render.SetActive(false);
                    }
                }
            }
            
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other.tag == "WorldSphere") {
            if (isHeaven) {
                render.SetActive(false);
            }
            if (!isHeaven) {
                    render.SetActive(true);
            }
            if (tree) {
                render.SetActive(false);
            }
        }
    }
}
