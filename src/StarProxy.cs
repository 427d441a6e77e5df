/*
 * Wraps a UI object that holds three star slots, each a background image with a star image as its
 * child.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StarProxy  {
	const int StarNum=3;

	GameObject go;
	List<Image> starList = new List<Image>();
    List<Image> starBgList = new List<Image>();
    /// <summary>
    /// Looks up child paths "imgStarBg"+i and "imgStarBg"+i+"/imgStar" for i from 0 to 2.
    /// </summary>
    public StarProxy (GameObject _go) {
	go=_go;
		starList.Clear();
		starBgList.Clear();
        for (int i=0;i< StarNum;i++)
		{
			starList.Add(Util.GetChildControl<Image>(go,"imgStarBg"+i+"/imgStar"));
			starBgList.Add(Util.GetChildControl<Image>(go,"imgStarBg" + i));
		}
	}
    public void Show(bool show)
    {
        go.SetActive(show);
    }
    public void SetStar(bool one,bool two,bool three){
		starList[0].gameObject.SetActive(one);
        starList[1].gameObject.SetActive(two);
        starList[2].gameObject.SetActive(three);
    }
	/// <summary>
	/// A count of zero hides the whole group. Larger counts are capped at three, so 5 shows all
	/// stars, and 2 shows stars 0 and 1 and hides star 2.
	/// </summary>
	public void SetNum(int num){
		if(num==0){
			go.SetActive(false);
			return;
		}
		go.SetActive(true);
		int min=Mathf.Min(StarNum,num);
		for(int i=0;i< min;i++){
			starList[i].gameObject.SetActive(true);
		}
        for (int i = min; i < StarNum; i++)
        {
            starList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Applies the same alpha, per, to every star and background, for fading the result in.
    /// </summary>
    public void ShowResult(float per)
    {
        for (int i = 0; i < StarNum; i++)
        {
            Util.SetAlpha(starList[i], per);
            Util.SetAlpha(starBgList[i], per);
        }
    }
	
}
