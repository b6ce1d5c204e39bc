// Stand-in for the Portal host's extension base class: the host loads one and calls its hooks.
namespace Portal.Extension;

public abstract class Extension
{
    public virtual void OnLoaded() { }

    public virtual void OnBeforeScriptStart() { }

    public virtual void OnAfterScriptStart() { }

    public virtual void OnBeforeScriptStop() { }

    public virtual void OnAfterScriptStop() { }

    public abstract IEnumerable<Type> GetRegisterableScriptTypes();
}
