/*
 * Bundles the data loaded at startup: system functions and their config, the main and account
 * button orders, themes, a datetime string and the channel's customised message, which
 * newCustomiseMEssage wraps in its original field.
 */
using System.Collections.Generic;

namespace Utilities
{
    public class newCustomiseMEssage
    {
        public CustomisedMessage original;
    }

    public class StartUpAllData
    {
        public List<SystemFunctionItem> systemFunctions;
        public SSconfig systemFunctionsSSConfig;
        public List<ButtonPosition> mainButtons;
        public List<ButtonPosition> accountButtons;
        public ThemeModel themes;
        public string datetime;
        public newCustomiseMEssage channelCustomise;
    }
}
