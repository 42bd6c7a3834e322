/*
 * On Awake, reflects over the instance methods declared on its own runtime type, both non-public
 * and public, and invokes each one tagged FactorySetter as a parameterless Action bound to this
 * object. The only such method here installs a VuforiaBehaviourComponentFactory as
 * BehaviourComponentFactory.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Vuforia
{
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        private void Awake()
        {
            // DeclaredOnly on GetType() finds methods of the runtime type alone, so tagged methods
            // a subclass inherits from here are not found.
            var methods = GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly).ToList();
            methods.AddRange(GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly));

            foreach (var method in methods)
            {
                var attrs = method.GetCustomAttributes(true);
                foreach (var attr in attrs)
                {
                    var factory = attr as FactorySetter;
                    if (factory != null)
                    {
                        var setter = System.Delegate.CreateDelegate(typeof(System.Action), this, method) as System.Action;
                        if (setter != null)
                        {
                            setter();
                        }
                    }
                }
            }
        }

        [FactorySetter]
        private void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }
    }
}
