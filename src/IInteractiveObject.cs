/*
 * Something on the track that the run activates, hides, lets the player collect or destroys
 * (CollectableItem drives its picked child through it).
 */
public interface IInteractiveObject
{
    void Activate();

    void Deactivate();

    void Consume();

    void Destroy();
}
