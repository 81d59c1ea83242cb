using System;
using System.Reflection;
using Zalsatix.PDFFlow.Builder;
using Zalsatix.PDFFlow.Models.Shared;

namespace Zalsatix.PDFFlow.Utils
{
    /// <summary>
    /// Helpers shared by the builders: building an item from whatever builder holds it, reaching
    /// the style of a container, and adding an item builder to a section or repeating area.
    /// </summary>
    internal static class BuilderUtils
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Calls the builder's parameterless Build method and gives its result as T. An object that
        /// already is a T is given back as it is.
        /// </summary>
        public static T Build<T>(this object builder)
        {
            if (builder == null)
                throw new ArgumentNullException(nameof(builder));
            if (builder is T item)
                return item;
            MethodInfo build = builder.GetType().GetMethod("Build", InstanceMembers, null, Type.EmptyTypes, null)
                ?? throw new InvalidOperationException($"{builder.GetType().Name} cannot be built.");
            object result = build.Invoke(builder, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (result is T built)
                return built;
            throw new InvalidOperationException($"{builder.GetType().Name} builds {result?.GetType().Name ?? "null"}, not {typeof(T).Name}.");
        }

        /// <summary>
        /// The style set of a section, repeating area or table cell; null for anything else.
        /// </summary>
        public static StyleSet GetStyleSet(this object container)
        {
            switch (container)
            {
                case SectionBuilder section:
                    return section.GetStyleSet();
                case RepeatingAreaBuilder area:
                    return area.GetStyleSet();
                case TableCellBuilder cell:
                    return cell.GetStyleSet();
                default:
                    return null;
            }
        }

        /// <summary>
        /// The style of a section, repeating area or table cell; null for anything else.
        /// </summary>
        public static StyleBuilder GetStyle(this object container)
        {
            switch (container)
            {
                case SectionBuilder section:
                    return section.GetStyle();
                case RepeatingAreaBuilder area:
                    return area.GetStyle();
                case TableCellBuilder cell:
                    return cell.GetStyle();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the item builder to the section's items; a null section adds nothing. Gives the
        /// section back.
        /// </summary>
        public static SectionBuilder AddItemToSection(this SectionBuilder section, object item)
        {
            section?.Items.Add(item);
            return section;
        }

        /// <summary>
        /// Adds the item builder to the area's items; a null area adds nothing. Gives the area
        /// back.
        /// </summary>
        public static RepeatingAreaBuilder AddItemToRepeatingArea(this RepeatingAreaBuilder area, object item)
        {
            area?.AddContent(item);
            return area;
        }
    }
}
