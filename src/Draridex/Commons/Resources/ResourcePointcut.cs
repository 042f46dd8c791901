/*
 * Names a resource. Two pointcuts are equal when their names are equal by ordinal string
 * comparison, and the hash follows the name, so pointcuts work as dictionary keys.
 */
using System;

namespace Draridex.Commons.Resources {
    public sealed class ResourcePointcut {
        private readonly String name;
        public ResourcePointcut(String name) {
            this.name = name;
        }
        public String Name { get { return name; } }
        public override Int32 GetHashCode() {
            return name.GetHashCode();
        }
        public override Boolean Equals(Object obj) {
            ResourcePointcut other = obj as ResourcePointcut;
            return (other != null && other.Name == Name);
        }
    }
}
