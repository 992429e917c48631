/*
 * Drives a fossil museum screen. Fragment images are revealed or hidden by shifting their alpha by
 * 1, and the scrollbar moves to the row of a newly shown fragment. The next-level button closes
 * the museum and then either loads the next fossil or, at level 45, shows the final one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MuseumController : MonoBehaviour {
	public GameObject[] fragments;
	public BubbleManager Bubbles;
	
	public GameObject FossilMuseum;
    public Scrollbar scrollbar;
	
	public void ShowNextFragment (int index){
        
        
        // index/3 picks a row of three fragments. Indexes 0 to 5 keep the scrollbar at 0, 6 to 8
        // give 0.04, and so on up to 42 to 44, which give 0.99. Index 45 or higher leaves it
        // unchanged.
        if(index/3 ==0 || index/3 ==1)
        {
            scrollbar.value = 0f;
            
        }
        else if (index/3 ==2)
        {
            scrollbar.value = 0.04f;
        }
        else if (index/3 ==3)
        {
            scrollbar.value = 0.095f;
        }
        else if (index/3 ==4)
        {
            scrollbar.value = 0.15f;
        }
        else if (index/3 ==5)
        {
            scrollbar.value = 0.22f;
        }
        else if (index/3 ==6)
        {
            scrollbar.value = 0.28f;
        }
        else if (index/3 ==7)
        {
            scrollbar.value = 0.34f;
        }
        else if (index/3 ==8)
        {
            scrollbar.value =  0.42f;
        }
        else if (index/3 ==9)
        {
            scrollbar.value = 0.49f;
        }
        else if (index/3 ==10)
        {
            scrollbar.value = 0.58f;
        }
        else if (index/3 ==11)
        {
            scrollbar.value = 0.66f;
        }
        else if (index/3 ==12)
        {
            scrollbar.value = 0.76f;
        }
        else if (index/3 ==13)
        {
            scrollbar.value = 0.87f;
        }
        else if (index/3 ==14)
        {
            scrollbar.value = 0.99f;
        }
        
        
       // Adds to alpha rather than setting it, so an image at alpha 0 becomes 1; HideAllFragment
       // subtracts the same amount.
       Color newAlpha = new Color(0, 0, 0, 1);
        Image image  =fragments[index].GetComponent<Image>();
		image.color = image.color+newAlpha;
        
	}
	public void NextLevelButton(){ 
        
      
        
		// Touch is re-enabled 0.1 seconds later through settouch. The museum animator is passed to
		// DisableMuseum first, and the next fossil loads 0.3 seconds later unless this is level
		// 45.
		BubbleManager._lose = false;
        Invoke ("settouch", .1f);
        
        Bubbles.DisableMuseum(FossilMuseum.GetComponent<Animator>());
        
        if(BubbleManager.levelnumber !=45)
        {
            Invoke("CallLoadFossil", 0.3f);
        }
        else
        {
            Bubbles.FinalFossil();
        }
        
        

        
    }
        
    void settouch()
    {
        BubbleManager.istouch = true;
    }
    void CallLoadFossil()
    {
        Bubbles.LoadFossil();
    }
	public void HideAllFragment(){
        
        Color newAlpha = new Color(0, 0, 0, 1);
		foreach(GameObject go in fragments)
		{
            Image image  =go.GetComponent<Image>();
            image.color = image.color-newAlpha;
		}
	}
	/// <summary>
	/// Reveals fragments 0 to index-1, so index 3 shows the first three and index 0 shows none.
	/// </summary>
	public void ShowSaveFragment(int index){
        
        Color newAlpha = new Color(0, 0, 0, 1);
		for(int i=0; i<index; i++)
		{
            Image image  =fragments[i].GetComponent<Image>();
            image.color = image.color+newAlpha;
		}
        
	}
}
