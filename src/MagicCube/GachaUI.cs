/*
 * Gacha screen. Opening it resets the screen to the gacha and home buttons, opens GachaManager and
 * builds the share-prize caption. The gacha button calls GachaManager.gacha, and the public
 * setters (setCost, setDes, setTip, setGachaEnable, SetShareImg, ShowBtns) update the result
 * display. Select asks GachaManager to select the cube and then closes the screen the same way
 * home does. Closing also closes GachaManager and reopens gameUI.
 */
using MoreMountains;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using MagicCube.Data;
namespace MagicCube
{
	public class GachaUI:BaseUI
	{

		public Button    homeBtn    ;
		public Button    gachaBtn   ;
        public Button    shareBtn   ;
		public Button    selectBtn  ;
        public Text      desLable;
		public Text      costLable;
        private Color costLableColor;
        public Text tipLabe;

        public RawImage shareImg;
        public GameObject shareImgStartPos;
        public GameObject shareImgEndPos;
        public Texture2D ShareTexture;
        public Text ShareLable;

		void Start(){

			homeBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				onHomeBtnClick();
			});
			gachaBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIGachaSound();
				PersistentSingleton<GachaManager>.Instance.gacha();
			});
            shareBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                ShareBtnClick();
            });
			selectBtn.onClick.AddListener(()=>{
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				SelectBtnClick();
			});
			costLableColor = costLable.color;
		}
        /// <summary>
        /// Shows the cost in yellow when enough is true and in red otherwise.
        /// </summary>
        public void setCost(int cost, bool enough)
        {
            costLable.text = cost.ToString();
            if (enough)
            {
                costLable.color = Color.yellow;
            }
            else
            {
                costLable.color = Color.red;
            }
        }
        private void SelectBtnClick()
        {
            PersistentSingleton<GachaManager>.Instance.selectCube();
            onHomeBtnClick();
        }
        /// <summary>
        /// Looks up the current gacha cube in ConfigManager and shares its localized description
        /// together with the image file gacha.jpg under persistentDataPath. If the ID has no config
        /// item, nothing is shared.
        /// </summary>
        private void ShareBtnClick(){
            CubeItem item = PersistentSingleton<ConfigManager>.Instance.getCubeItemByID(PersistentSingleton<GachaManager>.Instance.cubeID);
            if (item != null){
                string des = PersistentSingleton<MagicCube.LanguageManager>.Instance.getLanguage(item.des);
                string tip = PersistentSingleton<MagicCube.LanguageManager>.Instance.getLanguage(item.des);
                PersistentSingleton<ShareSDKManager>.Instance.ShareImage(des, tip, Application.persistentDataPath + "/gacha.jpg"); 
            }
        }

        /// <summary>
        /// Resets the thumbnail to the start marker at triple scale with no rotation. Over one
        /// second it then moves to the end marker and shrinks back to normal scale, while over five
        /// seconds it rotates toward the end marker's Euler angles plus 360 on z.
        /// </summary>
        public void SetShareImg(Texture2D texture) {
            ShareTexture = texture;

            shareImg.gameObject.SetActive(true);
            shareImg.transform.position = shareImgStartPos.transform.position;
            shareImg.transform.localScale = new Vector3(3, 3, 3);

            shareImg.transform.rotation = Quaternion.Euler(0,0,0);

            iTween.MoveTo(shareImg.gameObject, shareImgEndPos.transform.position, 1.0f);
            iTween.ScaleTo(shareImg.gameObject, Vector3.one, 1.0f);
            iTween.RotateTo(shareImg.gameObject, (shareImgEndPos.transform.rotation.eulerAngles + new Vector3(0,0,360)), 5f);
            shareImg.texture = texture;
        }
        /// <summary>
        /// Reveals the result description and pops in the home and select buttons.
        /// </summary>
        public void setDes(string des)
        {
            desLable.text = des;
            desLable.gameObject.SetActive(true);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(homeBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(selectBtn.gameObject, 0.5f);
        }
        public void ShowBtns()
        {
            shareBtn.gameObject.SetActive(true);
            homeBtn.gameObject.SetActive(true);
            selectBtn.gameObject.SetActive(true);
        }

        public void setTip(string tip)
        {
            tipLabe.text = tip;
            tipLabe.gameObject.SetActive(true);
        }
        /// <summary>
        /// Hides BaseUI.open. Before a new pull it shows only the gacha and home buttons and hides
        /// the description and thumbnail. It then builds the share caption from the localized coin
        /// label, a plus sign and GachaManager.SharePrize.
        /// </summary>
        public new void open()
        {
            base.open();
            PersistentSingleton<UIManager>.Instance.UIScaleTo(gachaBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(homeBtn.gameObject, 0.5f);
            gachaBtn.gameObject.SetActive(true);
            shareBtn.gameObject.SetActive(false);
			selectBtn.gameObject.SetActive(false);
			PersistentSingleton<GachaManager>.Instance.open();
            desLable.gameObject.SetActive(false);
            shareImg.gameObject.SetActive(false);
            ShareLable.text = PersistentSingleton<LanguageManager>.Instance.getLanguage("GameOverUI.coin")  + "+" + PersistentSingleton<GachaManager>.Instance.SharePrize;
            
        }

		/// <summary>
		/// Also hides BaseUI.close, so GachaManager closes and gameUI reopens only when called
		/// through a GachaUI reference, as onHomeBtnClick does.
		/// </summary>
		public new void close()
        {
            base.close();
            PersistentSingleton<GachaManager>.Instance.close();
            PersistentSingleton<UIManager>.Instance.gameUI.open();
            desLable.gameObject.SetActive(false);
		}

        /// <summary>
        /// When value is false, hides the gacha button and shows the owned-all tip; otherwise shows
        /// the button with the click prompt.
        /// </summary>
        public void setGachaEnable(bool value)
        {
            gachaBtn.gameObject.SetActive(value);
            if (value)
            {
                setTip(PersistentSingleton<LanguageManager>.Instance.getLanguage("Gacha.Click"));
            }
            else
            {
                setTip(PersistentSingleton<LanguageManager>.Instance.getLanguage("Gacha.OwnerAll"));
            }
        }
		private void onHomeBtnClick()
        {
			close();
		}
		
	}

}
