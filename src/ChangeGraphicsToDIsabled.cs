/*
 * Greys out a UI hierarchy by walking every descendant and switching renderers from the tk2d
 * vertex-colour shader to a desaturating tint shader with a given colour. It restores them by
 * switching the shader back. Objects tagged disabled are greyed with the default tint on start.
 * The two greying overloads differ only in what they skip.
 */
using UnityEngine;

public class ChangeGraphicsToDIsabled : MonoBehaviour {

    public static Color defaultDisabledColor=new Color(0.2f,0.49f,1f,1f);

   

    // Use this for initialization
    void Start () {
        
        if(tag.Equals("disabled")){
            changeToDisabled(gameObject,defaultDisabledColor,false,null);
        }
	}

    /// <summary>
    /// Recursive. A child skipped by the can_be_enabled tag, which is only checked when
    /// setEnabledToButton is true, or by matching itemNameToSkip at any depth is passed over with
    /// its whole subtree.
    /// </summary>
    public void changeToDisabled(GameObject obj,Color _color,bool setEnabledToButton,string itemNameToSkip){
        
        foreach (Transform child in obj.transform){
            if(child.tag.Equals("can_be_enabled") && setEnabledToButton){
                continue;
            }
            if(itemNameToSkip!=null && child.gameObject.name.Equals(itemNameToSkip)){
                continue;
            }
            // Only materials still on the tk2d shader are switched, so a repeated call leaves
            // already greyed ones alone.
            if(child.GetComponent<Renderer>() && child.GetComponent<Renderer>().material.shader.name=="tk2d/BlendVertexColor"){
                child.GetComponent<Renderer>().material.shader=Shader.Find("Custom/gui_desaturate_tint");
                child.GetComponent<Renderer>().material.SetColor("_Color",_color);
            }
            if(child.childCount>0){
                changeToDisabled(child.gameObject,_color,setEnabledToButton,itemNameToSkip);
            }
        }
    }
    /// <summary>
    /// There is no tag check here. A name match only skips a child that has a Renderer, together
    /// with its subtree; a matching child with no Renderer is still descended.
    /// </summary>
    public void changeToDisabled(GameObject obj,Color _color,string itemNameToSkip){
       
        foreach (Transform child in obj.transform)  {
			if(child.GetComponent<Renderer>()){
	            if(itemNameToSkip!=null && child.gameObject.name.Equals(itemNameToSkip)){
	                continue;
	            }
	            if(child.GetComponent<Renderer>().material.shader.name=="tk2d/BlendVertexColor"){
	                child.GetComponent<Renderer>().material.shader=Shader.Find("Custom/gui_desaturate_tint");
	                child.GetComponent<Renderer>().material.SetColor("_Color",_color);
	            }
            }
            if(child.childCount>0){
                changeToDisabled(child.gameObject,_color,itemNameToSkip);
            }
        }
    }

    /// <summary>
    /// Switches every descendant on the desaturate shader back, with no skip rules, so children
    /// skipped while greying are simply left unchanged.
    /// </summary>
    public void changeToEnabled(GameObject obj,Color _color){
        
        foreach (Transform child in obj.transform){
            
            if(child.GetComponent<Renderer>() && child.GetComponent<Renderer>().material.shader.name=="Custom/gui_desaturate_tint"){
                child.GetComponent<Renderer>().material.shader=Shader.Find("tk2d/BlendVertexColor");
            }
            if(child.childCount>0){
                changeToEnabled(child.gameObject,_color);
            }
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
