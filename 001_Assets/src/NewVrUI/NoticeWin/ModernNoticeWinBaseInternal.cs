/*
 * Shows notices one at a time on a fading canvas group. Each Notify call starts a coroutine that
 * waits while another notice is visible, fades in, shows only the description, holds it, then
 * fades out; title and type are not used. The shared counter of started, unfinished coroutines
 * shortens the hold when many pile up, and OnTouch ends the current hold early. Awake registers
 * the instance with ChatWindowRegistry and keeps it across scene loads.
 */
using UnityEngine;
using System.Collections;
using App;
using ValviVik.Teldevik.Interface.Translation;
using ValviVik.Teldevik.Network.WebService;
using ValviVik.Teldevik.Utility;
using UnityEngine.UI;
using UI = UnityEngine.UI;

// ReSharper disable InconsistentNaming

namespace ValviVik.Teldevik.NewUI.NoticeWin
{
    //! @cond Documentation

    //!
    //! @addtogroup _NewUI_ Teldevik User Interface Lib
    //! @{
    //!

    //!
    //! @}
    //!

    public class ModernNoticeWinBaseInternal : MonoBehaviour, IWindowHost {
        public CanvasGroup Group;
        public Text Text;

        private bool _visible;
        private bool _abort;
        private int _active;

        void Awake()
        {
            ChatWindowRegistry.Wint = this;
            Group.gameObject.SetActive(false);
            DontDestroyOnLoad(gameObject);
        }

        public void OnTouch()
        {
            _abort = true;
        }

        public void Notify(string title, string description, Constants.NoticeType type = Constants.NoticeType.Info)
        {
            _abort = false;
            StartCoroutine(NotifyLoop(description));
        }

        public void Notify(TranslatableString title, TranslatableString description, Constants.NoticeType type = Constants.NoticeType.Info)
        {
            Notify(title.ToString(), description.ToString(), type);
        }

        IEnumerator NotifyLoop(string description)
        {
            _active += 1;
            while (_visible) yield return null;
            _visible = true;
            Group.gameObject.SetActive(true);
            LeanTween.alphaCanvas(Group, 1f, 0.2f);
            Text.text = description;
            yield return new WaitForSeconds(0.2f);

            float startTime = Time.time;
            // Holds the notice 0.05 s per character with a 2 s floor; for example, 100 characters
            // give 5 s and 30 characters give 2 s.
            float holdTime = Mathf.Max(2f, description.Length * 0.05f);
            // The counter includes this notice and any waiting ones; with 5 pending, 5 s becomes
            // 2.5 s, and with 11, it becomes 1.25 s.
            if (_active > 10) holdTime /= 4f;
            else if (_active > 3) holdTime /= 2f;

            while (Time.time < startTime + holdTime && !_abort)
                yield return null;

            LeanTween.alphaCanvas(Group, 0f, 0.2f);

            // Waits twice the 0.2 s fade so the fade finishes before the group is deactivated.
            yield return new WaitForSeconds(0.4f);

            Group.gameObject.SetActive(false);
            _visible = false;
            _active -= 1;
        }
    }
    //! @endcond
}
