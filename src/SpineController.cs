using UnityEngine;

using Spine.Unity;

public class SpineController : MonoBehaviour
{
    public string minVersion = "0.0.0b";

    public static SpineController main { get; private set; }
    public Animator animator { get; private set; }
    public SkeletonAnimator sa { get; private set; }

    void Awake()
    {
        // Only one instance is expected; the last one to wake replaces main.
        main = this;
    }

    void OnDestroy()
    {
        // Clear the static so a destroyed controller isn't reached through main, unless a newer one
        // has already replaced it.
        if (main == this)
        {
            main = null;
        }
    }

    void Start()
    {
        animator = GetComponent<Animator>();
        // sa stays null until Start has run.
        sa = animator.GetComponent<SkeletonAnimator>();
    }

    void Update()
    {

    }
}
