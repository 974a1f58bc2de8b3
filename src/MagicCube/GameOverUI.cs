/*
 * Game-over panel. open(score, ...) shows the panel and starts count-up animations for the score,
 * four cube counts and coins. It records the score with the player and either reports it to the
 * ranking or shows a full-screen ad. ShowLevel starts an experience-bar animation that Update
 * advances and setNextExpInfo steps through level by level. Continue, restart and gacha each close
 * the gift and task panels and clear the level before moving on.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
namespace MagicCube
{
	public class GameOverUI:BaseUI
	{
		public Text scoreLable;
        public Text maxScoreLable;
		public Text cube1Lable;
		public Text cube2Lable;
		public Text cube3Lable;
		public Text cube4Lable;
		public Text coinLable;


        public GameObject levelPanel;
        public Text levelLable;
        public Image expImg;

		public Button continueBtn;
        public Button rankBtn;
		public Button sharedBtn;
		public Button restartBtn;
        public Button gachaBtn;

        /// <summary>
        /// Seconds that each stage of the experience-bar animation lasts; it is also the divisor in
        /// Update's interpolation.
        /// </summary>
        private float totalShowTime = 1.0f;

        public AudioSource scoreAudio;

		/// <summary>
		/// Last score given to setScore, which the share button sends.
		/// </summary>
		private int current_score;
		void Start(){

			continueBtn.onClick.AddListener(()=>{
				MoreMountains.Tools.PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
				ContinueBtnClick();
			});
            sharedBtn.onClick.AddListener(() =>
            {
                MoreMountains.Tools.PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                ShareBtnClick();
            });

            restartBtn.onClick.AddListener(() =>
            {
                MoreMountains.Tools.PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                RestartBtnBtnClick();
            });

            rankBtn.onClick.AddListener(() =>
            {
                MoreMountains.Tools.PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                MoreMountains.Tools.PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<GameManager>.Instance.ShowRank();
            });

            gachaBtn.onClick.AddListener(() =>
            {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                GachaBtnBtnClick();


            });

            // The level panel stays hidden until ShowLevel is called.
            levelPanel.SetActive(false);
        }

        /// <summary>
        /// After the shared teardown, resets the player's task counts, starts a new game right away
        /// and loads a relive video before saving.
        /// </summary>
        public void RestartBtnBtnClick()
        {
            close();
            PersistentSingleton<UIManager>.Instance.giftUI.close();
            PersistentSingleton<UIManager>.Instance.taskUI.close();
            PersistentSingleton<UIManager>.Instance.updateTaskUI.close();
            PersistentSingleton<LevelManager>.Instance.removeAllCube();
            PersistentSingleton<LevelManager>.Instance.clearLevel();


            PersistentSingleton<GameManager>.Instance.player.clearTaskCount();
            PersistentSingleton<LevelManager>.Instance.startGame();
            PersistentSingleton<GameManager>.Instance.LoadReliveVideo();
            PersistentSingleton<GameManager>.Instance.saveData();
        }
        /// <summary>
        /// Same teardown as restart, but it returns to main, closes gameUI and opens the gacha
        /// screen instead of starting a game.
        /// </summary>
        public void GachaBtnBtnClick()
        {
            close();
            PersistentSingleton<UIManager>.Instance.giftUI.close();
            PersistentSingleton<UIManager>.Instance.taskUI.close();
            PersistentSingleton<UIManager>.Instance.updateTaskUI.close();
            PersistentSingleton<LevelManager>.Instance.removeAllCube();
            PersistentSingleton<LevelManager>.Instance.clearLevel();

            PersistentSingleton<GameManager>.Instance.returnMain();
            PersistentSingleton<UIManager>.Instance.gameUI.close();
            PersistentSingleton<UIManager>.Instance.gachaUI.open();
            PersistentSingleton<GameManager>.Instance.saveData();
        }
        private void ShareBtnClick(){

            PersistentSingleton<ShareSDKManager>.Instance.ShareScore(current_score);
        }
        /// <summary>
        /// Level-up animation state. lastLevel/lastExp are the start values and
        /// targetLevel/targetExp the end values. showCount is how many level boundaries to cross,
        /// currentCount is the current stage, and l_exp/t_exp are the bar's current and end values
        /// within that stage.
        /// </summary>
        int lastLevel;
        float lastExp;
        int targetLevel;
        float targetExp;
        //当前升级的层次
        int showCount;
        int currentCount;

        //当前经验值
        float l_exp;
        float t_exp;
        /// <summary>
        /// Seconds left in the current stage; Update animates only while this is positive.
        /// </summary>
        float showLevelTime;
        /// <summary>
        /// 播放升级
        /// </summary>
        /// <param name="lastexp">之前经验值</param>
        /// <param name="lastlevel">之前的层次</param>
        /// <param name="texp">目标经验值</param>
        /// <param name="tlevel">目标等级</param>
        public void ShowLevel(int lastexp,int lastlevel,int texp,int tlevel){
            // Example: ShowLevel(30, 2, 10, 4) gives showCount 2. Stage one fills from 30 toward
            // getMaxExp(2) showing level 2, stage two from 0 to getMaxExp(3) showing 3, and the
            // last from 0 to 10 showing 4. With showCount 0, a single stage runs from lastexp to
            // texp.
            levelPanel.SetActive(true);
            showLevelTime = totalShowTime;
            lastExp = lastexp;
            lastLevel = lastlevel;
            targetExp = texp;
            targetLevel = tlevel;
            showCount = targetLevel - lastlevel;
            currentCount = 0;
            levelPanel.SetActive(true);
            if (showCount <= 0)
            {
                l_exp = lastExp;
                t_exp = targetExp;
                levelLable.text = targetLevel + string.Empty;
            }
            else{
                l_exp = lastExp;
                t_exp = PersistentSingleton<ConfigManager>.Instance.getMaxExp(lastLevel);
                levelLable.text = lastlevel + string.Empty;
            }
        }
        /// <summary>
        /// Advances to the next stage; once currentCount passes showCount, it ends the animation
        /// and hides the panel.
        /// </summary>
        private void setNextExpInfo(){
            currentCount++;
            if (currentCount > showCount){
                showLevelTime = 0;
                levelPanel.SetActive(false);
                return;
            }
            int level = lastLevel + currentCount;

            // Intermediate levels fill from empty to that level's maximum. The final stage fills
            // from empty to targetExp and shows targetLevel.
            if (currentCount < showCount)
            {
                l_exp = 0;
                t_exp = PersistentSingleton<ConfigManager>.Instance.getMaxExp(level);
                levelLable.text = level + string.Empty;
                PersistentSingleton<UIManager>.Instance.UIScaleTo(levelLable.gameObject, 0.5f);
            }
            else{
                l_exp = 0;
                t_exp = targetExp;
                levelLable.text = targetLevel + string.Empty;
                PersistentSingleton<UIManager>.Instance.UIScaleTo(levelLable.gameObject, 0.5f);
            }
            showLevelTime = totalShowTime;
        }
		private void ContinueBtnClick(){
			close();
			PersistentSingleton<UIManager>.Instance.gameUI.open();
            PersistentSingleton<UIManager>.Instance.giftUI.close();
            PersistentSingleton<UIManager>.Instance.taskUI.close();
            PersistentSingleton<UIManager>.Instance.updateTaskUI.close();
            PersistentSingleton<LevelManager>.Instance.removeAllCube();
            PersistentSingleton<LevelManager>.Instance.clearLevel();
			PersistentSingleton<GameManager>.Instance.returnMain();
			PersistentSingleton<GameManager>.Instance.saveData();
		}
		/// <summary>
		/// Each value gets its own coroutine, so all five labels count up at the same time.
		/// </summary>
		public void setCubes(int cube1,int cube2,int cube3,int cube4,int coin)
        {
			StartCoroutine(addCor(cube1,cube1Lable));
			StartCoroutine(addCor(cube2,cube2Lable));
			StartCoroutine(addCor(cube3,cube3Lable));
			StartCoroutine(addCor(cube4,cube4Lable));
			StartCoroutine(addCor(coin,coinLable));
		}
        public void setScore(int score)
        {
            current_score = score;
            StartCoroutine(addCor(score,scoreLable));
		}

        public void setMaxScore(int score)
        {
            
            maxScoreLable.text = score.ToString();
        }
        /// <summary>
        /// Each frame moves l_exp toward t_exp by a fraction of the remaining gap that grows as the
        /// stage elapses. With totalShowTime 1 and 0.5 seconds gone, each frame closes half the
        /// gap. The fill is l_exp divided by the max experience of the level being shown. When the
        /// stage time runs out, setNextExpInfo sets up the next stage.
        /// </summary>
        void Update(){
            if (showLevelTime > 0)
            {
                levelPanel.SetActive(true);
                l_exp = l_exp + (t_exp - l_exp) * (totalShowTime - showLevelTime) / totalShowTime;
                int level = lastLevel + currentCount;
				int maxExp = PersistentSingleton<ConfigManager>.Instance.getMaxExp(level);
				expImg.fillAmount = l_exp / maxExp;
                showLevelTime -= Time.deltaTime;
                if (showLevelTime <= 0){
                    setNextExpInfo();
                }
            }
        }
		public void open(int score,int cube1,int cube2,int cube3,int cube4,int coin)
        {
			open();
			setScore(score);
			setCubes(cube1,cube2,cube3,cube4,coin);
			// The player's setScore result decides both whether the ranking is reported here and
			// whether the full-screen ad is skipped further down.
			bool reported = PersistentSingleton<GameManager>.Instance.player.setScore(score);
            if (reported)
            {
                PersistentSingleton<GameManager>.Instance.RankReport();
            }
            
            setMaxScore(PersistentSingleton<GameManager>.Instance.player.maxScore);
            levelPanel.SetActive(false);
            // The score sound plays only for scores above 5. Each count-up coroutine stops
            // scoreAudio when it finishes.
            if (score > 5)
            {
                PlaySound(scoreAudio);
            }
            PersistentSingleton<UIManager>.Instance.UIScaleTo(continueBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(sharedBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(restartBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(gachaBtn.gameObject, 0.5f);
            PersistentSingleton<UIManager>.Instance.UIScaleTo(rankBtn.gameObject, 0.5f);
            // The banner is removed in every case; the full-screen ad shows only when no ranking
            // report was made.
            PersistentSingleton<AdmobManager>.Instance.RemoveBanner();
            if (reported == false)
            {
                PersistentSingleton<AdmobManager>.Instance.ShowFull();
            }
            
		}
		/// <summary>
		/// Counts a label up from 0 to target over about 45 frames, one step at the end of each
		/// frame. The last step is clamped so the label ends exactly on target, and values are
		/// truncated to int for display. Example: target 90 adds 2 per frame. A zero or negative
		/// target is written at once. Either way scoreAudio is stopped at the end.
		/// </summary>
		protected IEnumerator addCor(float target,Text text)
        {
            if (target <= 0)
            {
                text.text = target.ToString();
                if (scoreAudio)
                {
                    scoreAudio.Stop();
                }
                
            }
            else
            {
                float value = 0;
                float totalFrame = 45;
                float addPreFrame = target / totalFrame;
                while (value < target)
                {
                    yield return new WaitForEndOfFrame();
                    value += addPreFrame;
                    if (value > target)
                    {
                        value = target;
                    }
                    int intValue = (int)value;
                    text.text = intValue.ToString();
                }
                if (scoreAudio)
                {
                    scoreAudio.Stop();
                }
            }
        }

        /// <summary>
        /// Does nothing while AdmobManager reports a video playing. Otherwise it restarts the clip
        /// from the beginning and applies the SoundManager effects volume.
        /// </summary>
        private void PlaySound(AudioSource source)
        {

            if (source)
            {
                if (PersistentSingleton<AdmobManager>.Instance.isPlayingVedio)
                {
                    return;
                }
                source.Stop();
                source.Play();
                source.volume = MoreMountains.Tools.PersistentSingleton<SoundManager>.Instance.SfxVolume;
            }
        }
        public void SharedBtnClick()
        {
            print("share!");
        }
		
	}

}
