/*
 * Mailbox that plays an arrival animation and sound, and opens the mail window when clicked.
 * Update plays the arrival effect once while mail is pending, or when allowPlayerSearch is set. It
 * also turns the clickable on and off as the local player comes within 10 units or leaves, without
 * using physics triggers.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class MailboxBaseInternal : MonoBehaviour
{
    public Animation Mail;
    public AudioClip OpenMail;
    public AudioClip MailArrive;
    private bool _inRadius;
    private bool _playedNewMailAnim;

    public void Start()
    {
        // Requires a ClickableBaseInternal on the same object, whose click callback is replaced
        // here.
        var click = GetComponent<ClickableBaseInternal>();
        click.OnClick = OnClick;
    }

    public void Update()
    {
        if (!_playedNewMailAnim)
        {
            if (WorldManager.allowPlayerSearch || (Session.Mail != null && Session.Mail.NewMail > 0))
            {
                // The flag stops the effect from repeating each frame; OnTriggerEnter clears it.
                _playedNewMailAnim = true;
                Mail.Rewind();
                Mail.Play();
                GetComponent<AudioSource>().PlayOneShot(MailArrive);
            }
        }

        if (WorldManager.GetSelf() != null)
        {
            // A squared distance under 100 means closer than 10 units.
            if (Vector3Utils.SqrDistance(WorldManager.GetSelf().transform.position, transform.position) < 100)
            {
                // Acts only on a change of state, so enter and exit run once per crossing and not
                // every frame.
                if (_inRadius)
                {
                    return;
                }
                _inRadius = true;
                OnTriggerEnter(null);
            }
            else
            {
                if (!_inRadius)
                {
                    return;
                }
                _inRadius = false;
                OnTriggerExit(null);
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        GetComponent<ClickableBaseInternal>().enabled = true;
        // Clearing the flag lets the arrival effect play again on the next Update if mail is still
        // pending.
        _playedNewMailAnim = false;
    }

    public void OnTriggerExit(Collider other)
    {
        GetComponent<ClickableBaseInternal>().enabled = false;
    }

    private void OnClick()
    {
        UIManager.MailWin.Show();
        GetComponent<AudioSource>().PlayOneShot(OpenMail);
    }
}
