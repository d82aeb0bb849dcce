/*
 * Contexts that grid cells bind to. Each holds a property's name, label, group and order, the
 * IData it reads, and an optional converter with its parameter. The derived classes add no
 * members, so only their type tells them apart.
 */
using System.Windows.Data;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base.ViewModels
{
    public abstract class GridCellContext
    {
        public string LocalizedName { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
        public int Index { get; set; }
        public IData Data { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        public override string ToString()
        {
            return string.Format("Name:{0}, Group:{1}, Index:{2}", Name, Group, Index);
        }
    }

    public class DefaultGridTextCellContext : GridCellContext
    {
    }

    public class DefaultGridStatusCellContext : GridCellContext
    {        
    }

    public class DefaultFirstColumnCellContext : GridCellContext
    {
    }
}
