/*
 * Builds the stadium view from the game model's stadium. It maps the stadium id to a background
 * index, sizes the image, removes crowd and net objects that lower levels lack, and passes the
 * sponsor to every UserSponsor child, inactive ones included. Start does nothing unless
 * Core.IsSet.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra
{
public class StadiumController : MonoBehaviour
{
    public Sprite[] StadiumBackgrounds;

    public Image Stadium;
    public Image PeopleBottom;
    public Image PeopleTop;
    public Image TopNet;
    public Image BottomNet;

    private RectTransform _stadiumRect;
    private StadiumVO _stadium;

    [SerializeField] private int _stadiumId;

    private UserSponsor[] _homeSponsors;
    
    void Start ()
    {
        if (!Core.IsSet) return;
        
        _stadium = Core.main.gameModel.stadium;
        _stadiumRect = Stadium.gameObject.GetComponent<RectTransform>();

        _homeSponsors = this.GetComponentsInChildren<UserSponsor>(true);
        
        CheckGameDataIntegrity();
        
        BuildStadium();
        
        SetSponsors();
	}
	
    private void CheckGameDataIntegrity()
    {
        // Ids 1 to 5 map to indexes 0 to 4, and anything else falls back to 0. For example, id 3
        // gives 2, while id 0 or 7 gives 0.
        _stadiumId = _stadium.id - 1;

        if( _stadiumId < 0 || _stadiumId > 4)
        {
            _stadiumId = 0;
        }
        Log.doLog("Stadium id: " + _stadiumId);
    }

    private void SetSponsors()
    {
        foreach (UserSponsor sponsor in this._homeSponsors)
        {
            sponsor.SetSponsor(_stadium.sponsor);
        }
    }
    
    public void BuildStadium()
    {
        Stadium.sprite = StadiumBackgrounds[_stadiumId];
        // Index 4 gets a height of 660 and all others 416; the width delta stays 0.
        _stadiumRect.sizeDelta = new Vector2(0, _stadiumId < 4 ? 416 : 660);

        // Levels 0 and 1 lose the top crowd and both nets, levels 2 and 3 keep only the bottom
        // net, and level 4 keeps everything.
        switch(_stadiumId)
        {
            case 0:
            case 1:
                Log.doLog("Destroy item: 0-1");
                GameObject.DestroyImmediate(PeopleTop.gameObject);
                GameObject.DestroyImmediate(TopNet.gameObject);
                GameObject.DestroyImmediate(BottomNet.gameObject);
                
            break;

            case 2:
            case 3:
                Log.doLog("Destroy item: 2-3");
                GameObject.DestroyImmediate(PeopleTop.gameObject);
                GameObject.DestroyImmediate(TopNet.gameObject);
                
            break;

            case 4:
                
            break;    
        }
    }
}
}
