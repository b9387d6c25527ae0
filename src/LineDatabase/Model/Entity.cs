/*
 * Abstract base that gives every model a Guid property; only subclasses can construct it.
 */
using System;

namespace LineDatabase.Model
{
    /// <summary>
    /// DataEntity 基类
    /// </summary>
    public abstract class Entity
    {
        protected Entity() { }

        public Guid Guid { get; set; }
    }
}
