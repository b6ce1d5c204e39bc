/*
 * Connects the extension to the host's lifecycle by forwarding each load, script start and script
 * stop callback to the matching method on Shared. It registers no script types of its own.
 */
using System;
using System.Collections.Generic;
using Portal.Extension;
using Portal.Script;

namespace OSRSHelpers
{
    public class OSRSExtension : Extension
    {
        public override void OnLoaded()
        {
            Shared.OnLoaded();
        }

        public override void OnBeforeScriptStart()
        {
            Shared.OnBeforeScriptStart();
        }

        public override void OnAfterScriptStart()
        {
            Shared.OnAfterScriptStart();
        }

        public override void OnBeforeScriptStop()
        {
            Shared.OnBeforeScriptStop();
        }

        public override void OnAfterScriptStop()
        {
            Shared.OnAfterScriptStop();
        }

        public override IEnumerable<Type> GetRegisterableScriptTypes()
        {
            return Array.Empty<Type>();
        }
    }
}
