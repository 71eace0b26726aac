using System;
using System.Collections.Generic;
using System.Linq;

namespace TemplateEngine
{
    /// <summary>
    /// Scope stack for script variables. Index 0 holds constants; stackFrame records where the
    /// current call's scopes begin.
    /// </summary>
    public class Context
    {

        List<Dictionary<string, Variable>> values = new List<Dictionary<string, Variable>>();
        /// <summary>
        /// Starts at 0 so lookups outside any call see every scope.
        /// </summary>
        List<int> stackFrame = new List<int>{ 0 };

        [Flags]
        enum flag
        {
            none = 0,
            local = 1,
            @const = 2,
        }

        struct Variable
        {
            public flag flags;
            public Object obj;
        }

        public Context()
        {
        }

        public void Push()
        {
            values.Add(new Dictionary<string, Variable>());
        }

        public void Pop()
        {
            // Guard keeps an unbalanced Pop from throwing on an empty stack.
            if (values.Count >= 1)
            {
                values.RemoveAt(values.Count - 1);
            }
        }

        public void CallPush()
        {
            // Records the first scope index of the new call, so locals of callers below it stay
            // hidden.
            stackFrame.Add(values.Count);
            Push();
        }

        public void CallPop()
        {
            Pop();
            stackFrame.RemoveAt(stackFrame.Count-1);
        }


        public void SetConst(string key, Object value)
        {
            // Constants always go to the outermost scope and the setter never overwrites them.
            values[0][key] = new Variable { flags= flag.@const, obj=value };
        }

        public void LocalVar(string key, Object value)
        {
            values[values.Count - 1][key] = new Variable { flags = flag.local, obj = value };
        }

        public void Remove(string key)
        {
            // Stops before index 0, so constants and anything declared there are never removed.
            for (int i= values.Count-1;i> 0;i--)
            {
                Dictionary<string,Variable> v = values[i];
                if (v.Remove(key)){
                    return ;
                }
            }
        }

        public Object this[string key]
        {
            get
            {
                int stackBase = stackFrame[stackFrame.Count - 1];
                int localDepth = values.Count-1;
                for (int i= localDepth ;i >=0;i-- )
                {
                    Dictionary<string,Variable>  v = values[i];
                    Variable val;
                    if ( v.TryGetValue(key, out val))
                    {
                        // A local from a scope below the current call frame is skipped, so lookup
                        // continues outward; non-local entries are visible from any depth.
                        if ((val.flags & flag.local)!=flag.local || i >= stackBase)
                        {
                            return val.obj;
                        }
                    }
                }
                return null;
            }
             set
            {
                Dictionary<string, Variable> target = null;
                // Assigns to the innermost visible scope that already has the key; an unknown or
                // hidden name is created in the innermost scope.
                int stackBase = stackFrame[stackFrame.Count - 1];
                for (int i = values.Count - 1; i >= 0; i--)
                {
                    Dictionary<string, Variable> v = values[i];
                    Variable found;
                    if (v.TryGetValue(key, out found) && ((found.flags & flag.local) != flag.local || i >= stackBase))
                    {
                        target = v;
                        break;
                    }
                }
                if (target == null)
                {
                    target = values[values.Count - 1];
                }
                Variable val;
                if (target.TryGetValue(key, out val))
                {
                    if ((val.flags & flag.@const)== flag.@const)
                    {
                        return;
                    }
                }

                // When the key is new, val is default, so the entry gets no flags.
                val.obj = value;
                target[key] = val;
            }
        }
    }
}
