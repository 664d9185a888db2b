/*
 * On start, walks every descendant of this object and switches renderers on the tk2d vertex-colour
 * shader to the RGB split shader. Renderers on any other shader are left untouched.
 */
using UnityEngine;

public class ChangeToRGBSplit : MonoBehaviour {

    // Use this for initialization
    void Start () {
        changeToDisabled(gameObject);
    }

    public void changeToDisabled(GameObject obj){
        
        foreach (Transform child in obj.transform){

            if(child.GetComponent<Renderer>() && child.GetComponent<Renderer>().material.shader.name=="tk2d/BlendVertexColor"){
                child.GetComponent<Renderer>().material.shader=Shader.Find("Custom/RGB_Split");
            }
            if(child.childCount>0){
                changeToDisabled(child.gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update () {
    
    }
}
