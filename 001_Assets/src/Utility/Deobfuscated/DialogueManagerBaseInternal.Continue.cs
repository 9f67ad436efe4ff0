public partial class DialogueManagerBaseInternal
{
    private sealed partial class DialogueCallbackState
    {
        public void HandleContinue()
        {
            Owner.Continue.gameObject.SetActive(false);
            if (OnContinue != null) OnContinue();
        }
    }
}
