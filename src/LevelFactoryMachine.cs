/*
 * Applies OutputMaterial to any object entering this trigger whose tag equals
 * TagToApplyMaterialTo, by replacing its renderer's shared material.
 */
using UnityEngine;

public class LevelFactoryMachine : MonoBehaviour
{
    public Material OutputMaterial;
    public string TagToApplyMaterialTo = string.Empty;

    void Update()
    {
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == TagToApplyMaterialTo)
        {
            collider.gameObject.GetComponent<MeshRenderer>().sharedMaterial = OutputMaterial;
        }
    }
}
