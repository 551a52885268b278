/*
 * Two-page help slider. Init looks up the Title, Desc and Image children under page1 and page2,
 * and LoadPageData fills whichever page the base slider targets from the HelpPageVO at the given
 * index. The close button notifies OnCloseEvent listeners and then hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AldeTra {
public class HelpPopup : PageSlider<HelpPageVO> {

	public Button closeButton;

	Image _activeImg;
    int _currentLogo;

    protected Text _title1, _title2, _desc1, _desc2;
    protected GameData _gameData;
    protected Image _image1, _image2;

    protected override void Awake(){
    	base.Awake();
    }

	protected override void Start () {
		base.Start();
		closeButton.onClick.AddListener(OnCloseClicked);
	}

    protected override void Init(){
        base.Init();
        _gameData = Core.main.gameData;

        // Find returns null when a child name is absent, so each page needs children named exactly
        // Title, Desc and Image.
        _title1 = page1.transform.Find("Title").GetComponent<Text>();
        _desc1 = page1.transform.Find("Desc").GetComponent<Text>();
        _image1 = page1.transform.Find("Image").GetComponent<Image>();

        _title2 = page2.transform.Find("Title").GetComponent<Text>();
        _desc2 = page2.transform.Find("Desc").GetComponent<Text>();
        _image2 = page2.transform.Find("Image").GetComponent<Image>();

    }

	void OnCloseClicked(){
		if(OnCloseEvent != null){
			OnCloseEvent(this);
		}
		Hide();
	}

	void OnDestroy(){

		closeButton.onClick.RemoveListener(OnCloseClicked);

	}

    protected override void LoadPageData(MaskableGraphic target, int dataIndex){

        HelpPageVO item = _data[dataIndex];

        // Any target other than page1 is treated as page2.
        if(target == page1){

            _title1.text = item.title;
            _desc1.text = item.desc;
            _image1.sprite = _gameData.GeHelpIconByName(item.img);
            _image1.SetNativeSize();

        }else{

            _title2.text = item.title;
            _desc2.text = item.desc;
            _image2.sprite = _gameData.GeHelpIconByName(item.img);
            _image2.SetNativeSize();

        }
    }

    public override void SetData(HelpPageVO[] data){
        _data = data;
        // Resets the current index to -1 before asking the base to show entry 0.
        _currentId = -1;
        UpdateSprite(0, false, -1);
    }
}
}
