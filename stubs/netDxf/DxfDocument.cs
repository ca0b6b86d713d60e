// Replacement for the netDxf library (see Vectors.cs): the document, its tables and layouts.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using netDxf.Blocks;
using netDxf.Collections;
using netDxf.Entities;
using netDxf.Objects;
using netDxf.Tables;

namespace netDxf
{
    /// <summary>A drawing: tables, blocks and the model space, read from and written to ASCII DXF.</summary>
    public partial class DxfDocument
    {
        public const string ModelSpaceName = "*Model_Space";
        public const string PaperSpaceName = "*Paper_Space";

        private bool loading;

        public DxfDocument()
        {
            Layers = new TableObjects<Layer>();
            Linetypes = new TableObjects<Linetype>();
            TextStyles = new TableObjects<TextStyle>();
            Blocks = new TableObjects<Block>(OnBlockAdded);
            Layouts = new TableObjects<Layout>();
            Layers.Add(Layer.Default);
            Linetypes.Add(Linetype.ByLayer);
            Linetypes.Add(Linetype.ByBlock);
            Linetypes.Add(Linetype.Continuous);
            TextStyles.Add(TextStyle.Default);
            Block modelSpace = Blocks.Add(new Block(ModelSpaceName));
            Block paperSpace = Blocks.Add(new Block(PaperSpaceName));
            Layouts.Add(new Layout("Model", modelSpace));
            Layouts.Add(new Layout("Layout1", paperSpace));
            Entities = new DrawingEntities(modelSpace);
        }

        public TableObjects<Layer> Layers { get; }
        public TableObjects<Linetype> Linetypes { get; }
        public TableObjects<TextStyle> TextStyles { get; }
        public TableObjects<Block> Blocks { get; }
        public TableObjects<Layout> Layouts { get; }
        public DrawingEntities Entities { get; }

        /// <summary>The attribute definitions that stand in the model space.</summary>
        public ReadOnlyCollection<AttributeDefinition> AttributeDefinitions =>
            Layouts["Model"].AssociatedBlock.AttributeDefinitions.Values.ToList().AsReadOnly();

        private void OnBlockAdded(Block block)
        {
            block.Document = this;
            foreach (EntityObject entity in block.Entities)
            {
                Register(entity);
            }
            foreach (AttributeDefinition definition in block.AttributeDefinitions.Values)
            {
                Register(definition);
            }
        }

        /// <summary>
        /// Points the entity at this document's records of the same names, adding the ones it
        /// lacks; an insert's block joins the block table, or is swapped for the block already
        /// held under its name.
        /// </summary>
        internal void Register(EntityObject entity)
        {
            if (loading) return;
            entity.Layer = Layers.Add(entity.Layer);
            entity.Linetype = Linetypes.Add(entity.Linetype);
            if (entity is TextEntity text) text.Style = TextStyles.Add(text.Style);
            if (entity is MText mText) mText.Style = TextStyles.Add(mText.Style);
            if (entity is Insert insert)
            {
                insert.Block = Blocks.Add(insert.Block);
                for (int i = 0; i < insert.Attributes.Count; i++)
                {
                    Register(insert.Attributes[i]);
                }
            }
        }
    }
}
