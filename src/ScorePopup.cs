/*
 * Drives a pooled score text popup on a UI canvas. Callers place it with SetPosition, fill it
 * through the SetText overloads, and start an animation by trigger or by state name. They then
 * hand it back to the HUD through RecycleScorePopup or RecycleTicker. The isCritical flag, set
 * beforehand through SetCritical, turns every SetText overload into a no-op and chooses which HUD
 * pool the object returns to.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePopup : MonoBehaviour
{
    [Header("Rect Transform")]
    [SerializeField] private RectTransform rect = null;

    [Header("Text")]
    [SerializeField] private Text scoreText = null;

    [Header("Animator")]
    [SerializeField] private Animator   animator            = null;
    [SerializeField] private bool       startWithRandomRotation = false;

    bool        isCritical  = false;

    public void SetCritical(bool _isCritical) { isCritical = _isCritical; } 

    /// <summary>
    /// Divides a screen-space position by the game's fixed screen size to get a normalized anchor;
    /// with anchorMin equal to anchorMax the popup is pinned to that point, e.g. x 540 over a width
    /// of 1080 gives anchor x 0.5.
    /// </summary>
    public void SetPosition(Vector2 _position)
    {
        _position.x /= GameManager.SCREEN_WIDTH;
        _position.y /= GameManager.SCREEN_HEIGHT;

        rect.anchorMin = _position;
        rect.anchorMax = _position;

        if (startWithRandomRotation)
        {
            SetRandomRotation();
        }
    }

    void SetRandomRotation()
    {
        Vector3 rot = rect.localRotation.eulerAngles;
        // The integer overload of Random.Range excludes its maximum, so the tilt is a whole number
        // of degrees from -8 to 7.
        rot.z = Random.Range(-8, 8);

        rect.localRotation = Quaternion.Euler(rot);
    }

    void SetRandomScale()
    {
        float scale = Random.Range(0.65f, 1.35f);
        rect.localScale = rect.localScale * scale;
    }

    public void SetText(int _score, Color _colour)
    {
        if (isCritical)
            return;

        scoreText.text = _score.ToString();
        scoreText.color = _colour;
    }

    public void SetText(string _score)
    {
        if (isCritical)
            return;

        scoreText.text = _score;
    }

    public void SetText(int _score)
    {
        if (isCritical)
            return;

        scoreText.text = _score.ToString();
    }

    public void SetText(string _text, Color _colour)
    {
        if (isCritical)
            return;

        scoreText.text = _text;
        scoreText.color = _colour;
    }

    public void SetColour(Color _colour)
    {
        scoreText.color = _colour;
    }

    public void SetAnimationTrigger(string _trigger)
    {
        // Falls back to an Animator on the same object when none was assigned, and keeps it for
        // later calls.
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        animator.SetTrigger(_trigger);
    }

    public void PlayAnimation(string _anim)
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        animator.Play(_anim, 0, 0);
    }

    public void RecycleScorePopup()
    {
        // Scale and colour are reset before pooling so the next use starts from defaults;
        // isCritical is left as it was and still picks the pool below.
        rect.localScale = Vector3.one;
        scoreText.color = Color.white;

        if (isCritical)
            UIManager.UI_HUD.RecycleCriticalPopup(gameObject);
        else
            UIManager.UI_HUD.RecycleScorePopup(gameObject);
    }

    public void RecycleTicker()
    {
        UIManager.UI_HUD.RecycleTickerPopup(gameObject);
    }
}
