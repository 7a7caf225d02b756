/*
 * Runs a paged how-to-play dialog. A PageView holds the pages, and each entry of selectors is a
 * page marker whose child named "Active" is lit for the current page. Show rewinds to the first
 * page. The page-change callback hooked in Start then moves the lit marker whenever the left or
 * right button turns the page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class HowToPlayExtraDlg : Dialog
    {
        public List<GameObject> selectors;
        public GameObject BtnNext;
        [SerializeField]
        private PageView pageView;
        /// <summary>
        /// Set in Awake, so it stays null until the dialog has awoken and then refers to the latest
        /// one awoken.
        /// </summary>
        private static HowToPlayExtraDlg instance;
        public static HowToPlayExtraDlg Instance
        {
            get
            {
                return instance;
            }
        }
        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }
        protected override void Start()
        {
            base.Start();
            // From here on, every page change calls pageChanged with the new index, and that index
            // must be valid in selectors.
            pageView.OnPageChanged = new Action<int> (pageChanged);
        }
        public override void Show()
        {
            Debug.Log("show how to play dlg");
            base.Show();
            // Each opening starts over at page 0, whatever page was showing when the dialog last
            // closed.
            pageView.currentPageIndex = 0;
            pageView.pageTo(pageView.currentPageIndex);
            ClearSelectors();
            selectors[0].transform.Find("Active").gameObject.SetActive(true);
            // The next button is made usable again on every opening.
            BtnNext.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }

        private void pageChanged(int index)
        {
            Debug.Log("page changed");
            // Clearing every marker first leaves exactly one lit.
            ClearSelectors();
            selectors[index].transform.Find("Active").gameObject.SetActive(true);
        }

        public void ClearSelectors()
        {
            foreach (var selector in selectors)
            {
                selector.transform.Find("Active").gameObject.SetActive(false);
            }
        }

        public void RightBtnClicked()
        {
            pageView.pageRight();
        }

        public void LeftBtnClicked()
        {
            pageView.pageLeft();
        }

        private void Destroy()
        {
            pageView.OnPageChanged = null;
        }

    }
}
