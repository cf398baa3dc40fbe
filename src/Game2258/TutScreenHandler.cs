/*
 * Runs a short welcome sequence over three number lists, {2,2}, {2,2,4} and {2,2,4,8}, which Awake
 * builds and currentIndex picks between for Numbers. Enabling the object shows a WELCOME! praise
 * animation. Each Next call first stops pending coroutines, then advances the index. Once the
 * index passes the last list, a faster praise animation and the completed sound play, and after
 * the clip's real length the game proper starts through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using Game2258;
using UnityEngine;
using UnityEngine.UI;

namespace Game2258
{
    public class TutScreenHandler : InstanceManager<TutScreenHandler>
    {
        public RectTransform hand;
        /// <summary>
        /// Must sit on an object that also has a TextMeshProUGUI, since both coroutines set its
        /// text through GetComponent.
        /// </summary>
        public Animator txtPraise;
        int currentIndex = 0;

        /// <summary>
        /// With three lists this is true only while currentIndex is 2.
        /// </summary>
        public bool IsLast
        {
            get
            {
                return currentIndex + 1 >= NumbersTutList.Count;
            }
        }

        /// <summary>
        /// Valid only while currentIndex is below the list count; after Next passes the last list
        /// the indexer would be out of range.
        /// </summary>
        public List<ulong> Numbers
        {
            get
            {
                return NumbersTutList[currentIndex];
            }
        }

        List<List<ulong>> NumbersTutList = new List<List<ulong>>();

        float intervalDelayShowHand = 0.5f;
        float intervalBaseHandMove = 0.35f;

        private void Awake()
        {
            base.Awake();

            List<ulong> numbers = new List<ulong>() { 2, 2 };
            NumbersTutList.Add(numbers);

            numbers = new List<ulong>() { 2, 2, 4 };
            NumbersTutList.Add(numbers);

            numbers = new List<ulong>() { 2, 2, 4, 8 };
            NumbersTutList.Add(numbers);

            if (hand.gameObject.activeInHierarchy) 
            {
                SetEnabledHand(false);
            }
        }

        private void OnEnable() 
        {
            StartCoroutine(ShowHello());
            StartCoroutine(Execute());
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        IEnumerator ShowHello() 
        {
            yield return new WaitForSeconds(0.05f);
            string animName = "praise_text_appear";
            float multi = 0.75f;

            

            txtPraise.GetComponent<TMPro.TextMeshProUGUI>().text = "WELCOME!";
            txtPraise.speed = multi;
            txtPraise.Play(animName);
        }

        IEnumerator Execute()
        {
            yield return new WaitForSeconds(intervalDelayShowHand);
        }

        public void SetEnabledHand(bool isEnabled)
        {
            StopAllCoroutines();
            hand.gameObject.SetActive(isEnabled);
        }

        public void Next()
        {
            StopAllCoroutines();
            currentIndex++;
            // With three lists the third Next call brings the index to 3 and ends the sequence
            // instead of starting Execute again.
            if (currentIndex >= NumbersTutList.Count)
            {
                StartCoroutine(_DelayStartGame());
                return;
            }

            StartCoroutine(Execute());
        }

        IEnumerator _DelayStartGame()
        {
            yield return new WaitForSeconds(0.05f);
            string animName = "praise_text_appear";
            float multi = 1.25f;

            txtPraise.GetComponent<TMPro.TextMeshProUGUI>().text = "EXELLENT!";
            txtPraise.speed = multi;
            txtPraise.Play(animName);

            InstanceManager<SoundManager>.Instance.PlayCompletedSound();
            // Animator speed 1.25 plays the clip faster, so real time is length divided by speed:
            // a 1 s clip waits 0.8 s.
            yield return new WaitForSeconds(AnimatorUtilities.GetAnimLength(txtPraise, animName) / multi);

            InstanceManager<GameManager>.Instance.OnGameStart();
        }
    }
}
