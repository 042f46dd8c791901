/*
 * A node of the mapping tree built by SectionMapper: a name, a parsed path, and child maps for
 * composite members. Name selects a field or constructor parameter, the path tells the serializers
 * where the value sits in the XML, and children are attached through AddChild after construction.
 */
namespace Draridex.Commons.Configuration.Mapping
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    ///   The property map.
    /// </summary>
    internal sealed class PropertyMap
    {
        #region Fields

        private readonly string name;

        private readonly PathElement[] path;

        private readonly List<PropertyMap> children;

        #endregion

        #region Constructors and Destructors

        public PropertyMap(string name, string path)
        {
            this.name = name;
            // Runs of spaces collapse, so "Servers  *  Server name" gives four segments, and no
            // empty segment ever reaches PathElement.
            this.path = path.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => new PathElement(x))
                .ToArray();
            this.children = new List<PropertyMap>();
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        #endregion

        #region Public Methods and Operators

        public PathElement[] GetPath()
        {
            // Returns a new array, so callers can skip or index into it without touching the map's
            // own state; GetChildren does the same.
            return this.path.ToArray();
        }

        public PropertyMap[] GetChildren()
        {
            return this.children.ToArray();
        }

        public void AddChild(PropertyMap child)
        {
            this.children.Add(child);
        }

        #endregion
    }
}
