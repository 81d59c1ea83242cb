/*
 * Adds a builder of any type to a repeating area's items, creating it by calling that type's
 * static New method with a null section through a factory compiled once per type.
 */
using Zalsatix.PDFFlow.Models.Content;
using Zalsatix.PDFFlow.Models.Enumerations;
using Zalsatix.PDFFlow.Utils;
using System;
using System.Linq.Expressions;
using Zalsatix.PDFFlow.Models.Document;

namespace Zalsatix.PDFFlow.Builder
{
    /// <summary>
    /// Contains <see cref="RepeatingAreaBuilder"/> extensions
    /// </summary>
    internal static class RepeatingAreaExtensions
    {
        internal static RepeatingAreaBuilder AddItem<TBuilder>(this RepeatingAreaBuilder layoutArea,
            Action<TBuilder> itemConfigure) where TBuilder : class
        {
            var elementBuilder = BuilderGenericFactory<TBuilder>.Instance();
            itemConfigure?.Invoke(elementBuilder);
            // Appended only after the configuration callback has run.
            layoutArea.Items.Add(elementBuilder);
            return layoutArea;
        }

        private static class BuilderGenericFactory<TBuilder>
        {
            public static Func<TBuilder> Instance { get; }

            static BuilderGenericFactory()
            {
                var sectionConstant = Expression.Constant(null, typeof(SectionBuilder));
                
                // Binds to a static "New" on TBuilder taking one SectionBuilder; if none matches,
                // type initialization fails and each AddItem for that type throws
                // TypeInitializationException.
                var newCallExpression = Expression.Call(typeof(TBuilder), nameof(RepeatingAreaBuilder.New), null,
                    sectionConstant
                );

                Instance = Expression.Lambda<Func<TBuilder>>(newCallExpression, Array.Empty<ParameterExpression>()).Compile();
            }
        }
    }
}
