// Replacement for the netDxf library (see Vectors.cs): blocks, layouts and the collections that
// hold entities, attribute definitions and table records.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Tables;

namespace netDxf.Blocks
{
    /// <summary>A named group of entities and attribute definitions; *Model_Space is one too.</summary>
    public class Block : TableObject
    {
        public Block(string name) : base(name)
        {
            Record = new BlockRecord(name);
            Entities = new EntityCollection(this);
            AttributeDefinitions = new AttributeDefinitionDictionary();
        }

        public EntityCollection Entities { get; }
        public AttributeDefinitionDictionary AttributeDefinitions { get; }
        public Vector3 Origin { get; set; }
        public BlockRecord Record { get; private set; }

        /// <summary>The document whose block table holds this block, or null.</summary>
        public DxfDocument Document { get; internal set; }

        /// <summary>A deep copy under another name, owned by no document.</summary>
        public object Clone(string newName)
        {
            Block copy = new Block(newName) { Origin = Origin };
            copy.Record.Units = Record.Units;
            foreach (EntityObject entity in Entities)
            {
                copy.Entities.Add((EntityObject)entity.Clone());
            }
            foreach (AttributeDefinition definition in AttributeDefinitions.Values)
            {
                copy.AttributeDefinitions.Add((AttributeDefinition)definition.Clone());
            }
            return copy;
        }
    }

    /// <summary>The entities of one block; adding an entity that has another owner throws.</summary>
    public class EntityCollection : IEnumerable<EntityObject>
    {
        private readonly List<EntityObject> items = new List<EntityObject>();
        private readonly Block owner;

        internal EntityCollection(Block owner) { this.owner = owner; }

        public int Count => items.Count;

        public void Add(EntityObject entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (entity.Owner != null)
            {
                throw new ArgumentException("The entity already belongs to " + entity.Owner.Name + ".", nameof(entity));
            }
            owner.Document?.Register(entity);
            entity.Owner = owner;
            items.Add(entity);
        }

        public bool Remove(EntityObject entity)
        {
            if (entity == null || !items.Remove(entity)) return false;
            entity.Owner = null;
            return true;
        }

        public IEnumerator<EntityObject> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Attribute definitions of one block, keyed by tag, in the order they were added.</summary>
    public class AttributeDefinitionDictionary : IEnumerable<KeyValuePair<string, AttributeDefinition>>
    {
        private readonly List<AttributeDefinition> items = new List<AttributeDefinition>();

        public int Count => items.Count;

        public IEnumerable<AttributeDefinition> Values => items;

        public void Add(AttributeDefinition definition)
        {
            if (definition == null) throw new ArgumentNullException(nameof(definition));
            if (ContainsKey(definition.Tag))
            {
                throw new ArgumentException("A definition with the tag " + definition.Tag + " already exists.", nameof(definition));
            }
            items.Add(definition);
        }

        public bool Remove(string tag) => items.RemoveAll(d => d.Tag == tag) > 0;

        public bool ContainsKey(string tag) => items.Any(d => d.Tag == tag);

        public bool TryGetValue(string tag, out AttributeDefinition definition)
        {
            definition = items.FirstOrDefault(d => d.Tag == tag);
            return definition != null;
        }

        public IEnumerator<KeyValuePair<string, AttributeDefinition>> GetEnumerator() =>
            items.Select(d => new KeyValuePair<string, AttributeDefinition>(d.Tag, d)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace netDxf.Objects
{
    /// <summary>A layout; "Model" is associated with the *Model_Space block.</summary>
    public class Layout : TableObject
    {
        public Layout(string name, Blocks.Block associatedBlock) : base(name) { AssociatedBlock = associatedBlock; }

        public Blocks.Block AssociatedBlock { get; }
    }
}

namespace netDxf.Collections
{
    /// <summary>Named records (layers, linetypes, text styles, blocks, layouts); names ignore case.</summary>
    public class TableObjects<T> : IEnumerable<T> where T : TableObject
    {
        private readonly Dictionary<string, T> items = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
        private readonly List<T> order = new List<T>();
        private readonly Action<T> onAdd;

        internal TableObjects(Action<T> onAdd = null) { this.onAdd = onAdd; }

        public int Count => order.Count;

        public IEnumerable<string> Names => order.Select(x => x.Name);

        public T this[string name] => items.TryGetValue(name, out T item) ? item : null;

        /// <summary>Adds the record, or returns the one already held under its name.</summary>
        public T Add(T item)
        {
            if (items.TryGetValue(item.Name, out T existing)) return existing;
            items.Add(item.Name, item);
            order.Add(item);
            onAdd?.Invoke(item);
            return item;
        }

        public bool Contains(string name) => items.ContainsKey(name);

        public bool TryGetValue(string name, out T item) => items.TryGetValue(name, out item);

        public IEnumerator<T> GetEnumerator() => order.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The entities of the model layout.</summary>
    public class DrawingEntities
    {
        private readonly Blocks.Block modelSpace;

        internal DrawingEntities(Blocks.Block modelSpace) { this.modelSpace = modelSpace; }

        public IEnumerable<EntityObject> All => modelSpace.Entities;

        /// <summary>
        /// This stub always reads and adds the entities of the *Model_Space block it was built
        /// with, whereas netDxf's DrawingEntities has an ActiveLayout, starting as "Model", and Add
        /// and All work on the block of whichever layout is active.
        /// </summary>
        public void Add(EntityObject entity) => modelSpace.Entities.Add(entity);
    }
}
