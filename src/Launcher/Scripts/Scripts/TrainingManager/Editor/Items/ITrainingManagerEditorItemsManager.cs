using TellaDor;

/// <summary>
/// An editor manager of one kind of Training-Manager item (T) of the exercise being edited, keyed by K.
/// </summary>
public interface ITrainingManagerEditorItemsManager<T, K>
{
    void Init(ExerciseTemplate et);
    void SetItem(T item);
    K AddOrModify(T item);
    T GetItem(K id);
    void DeleteItem(K id);
    int Validate();
    bool Unique(string name);
}
