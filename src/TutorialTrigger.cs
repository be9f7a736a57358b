/// <summary>
/// Interactive object that, when consumed, activates the tutorial step stored in its id field and
/// then hides itself. Activate and Deactivate only toggle the GameObject.
/// </summary>
public class TutorialTrigger : BaseInteractiveObject {
    public TutorialStep id;

    public override InteractiveObjectType Type {
        get {
            return InteractiveObjectType.TutorialTrigger;
        }
        protected set {
        }
    }

    public override void Activate() {
        gameObject.SetActive(true);
    }

    public override void Deactivate() {
        gameObject.SetActive(false);
    }

    public override void Consume() {
        MSingleton<TutorialManager>.Instance.ActivateTutorialStep(this.id);
        this.Deactivate();
    }

    public override void Destroy() {
    }
}
