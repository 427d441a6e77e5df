/*
 * Pools enemy avatars by numeric id and effect objects by name, so that inactive instances are
 * reused before new ones are created. Callers never hand objects back: deactivating an object is
 * what makes it free again, and the next request for that key picks it up. The Play methods fetch
 * an effect through GetEffect, start its SpriteAnimation and attach it to a target transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolMgr : Singleton<PoolMgr> {

	private Dictionary<int,List<GameObject>> dicAvatar=new Dictionary<int,List<GameObject>>();
	private Dictionary<string,List<GameObject>> dicEffect=new Dictionary<string,List<GameObject>>();

	public void Init(){
	}
	public void Clear(){
	}
	/// <summary>
	/// Returns the first inactive instance for _id, or else instantiates the prefab "Enemy"+_id and
	/// adds it to that id's list. The list is created on the first request, so dicAvatar[_id]
	/// always exists by the time it is used below.
	/// </summary>
	public GameObject GetAvatar(int _id){
		GameObject go=null;
		if(dicAvatar.ContainsKey(_id)){
			List<GameObject> list=dicAvatar[_id];
            for(int i=0; i < list.Count; i++) {
                if(list[i].activeSelf==false){
					go=list[i];
					break;
				}
			}
		}
		else{
			List<GameObject> list=new List<GameObject>();
			dicAvatar.Add(_id,list);
		}
		if(go==null){
            go =Object.Instantiate(Singleton<LocalAssetMgr>.Instance.Load_Avatar("Enemy" + _id));
			dicAvatar[_id].Add(go);
		}
        // Activated here so the same instance is not handed out again until something deactivates
        // it.
        go.SetActive(true);
        return go;
	}
	public void PlayMagicEffect(Transform trans,int _id){
		string name="magic"+_id;
		GameObject go=GetEffect(name);
		if(go==null) return;
		go.GetComponent<SpriteAnimation>().Play();
		// worldPositionStays is false, so the effect keeps its prefab-local position relative to
		// the new parent.
		go.transform.SetParent(trans,false);
	}

	public void PlayInjuryEffect(Transform trans){
		// The name suffix comes from ToolMgr.Range(0,2), choosing between injury effect variants.
		string name="injuryeffect"+ToolMgr.Range(0,2);
		GameObject go=GetEffect(name);
		if(go==null) return;
		go.GetComponent<SpriteAnimation>().Play();
		go.transform.SetParent(trans,false);
	}

	/// <summary>
	/// Works like GetAvatar, but returns null when Load_Anim finds nothing for the name. An empty
	/// list stays registered under that name.
	/// </summary>
	public GameObject GetEffect(string name){
		GameObject go=null;
		if(dicEffect.ContainsKey(name)){
			List<GameObject> list=dicEffect[name];
            for(int i=0; i < list.Count; i++) {
                if(list[i].activeSelf==false){
					go=list[i];
					break;
				}
			}
		}
		else{
			List<GameObject> list=new List<GameObject>();
			dicEffect.Add(name,list);
		}
		if(go==null){
			GameObject tryLoad=Singleton<LocalAssetMgr>.Instance.Load_Anim(name);
			if(tryLoad==null){
				return null;
			}
            go =Object.Instantiate(tryLoad);
			dicEffect[name].Add(go);
		}
        go.SetActive(true);
        return go;
	}


}
