// Stand-in for MvvmCross (fluent bindings): CreateBindingSet / Bind / For / To / WithConversion / TwoWay / OneWay /
// Apply. Apply hands each description to the owner's binding context, which keeps it (see MvxBindingContext).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using MvvmCross.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<MvxBindingDescription> _descriptions = new List<MvxBindingDescription>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner) => _owner = owner;

        public MvxFluentBindingDescription<TOwningTarget, TSource> Bind() => Bind(_owner);

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target) where TTarget : class
        {
            var description = new MvxBindingDescription { Target = target };
            _descriptions.Add(description);
            return new MvxFluentBindingDescription<TTarget, TSource>(description);
        }

        public void Apply()
        {
            var context = _owner.BindingContext;
            if (context == null)
                return;
            foreach (var description in _descriptions)
                context.AddBinding(description);
            _descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        private readonly MvxBindingDescription _description;

        public MvxFluentBindingDescription(MvxBindingDescription description) => _description = description;

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            _description.TargetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
            => For(MvxPropertyPath.Of(targetProperty));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath)
        {
            _description.SourcePath = sourcePath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
            => To(MvxPropertyPath.Of(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> To<TOtherSource>(Expression<Func<TOtherSource, object>> sourceProperty)
            => To(MvxPropertyPath.Of(sourceProperty));

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            _description.Converter = converter;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        /// <summary>A converter named as the app registers it.</summary>
        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null)
        {
            // This stub stores the name itself as the converter, whereas MvvmCross looks the name
            // up among the registered value converters and binds that converter.
            _description.Converter = converterName;
            _description.ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion<TConverter>(object converterParameter = null)
            where TConverter : IMvxValueConverter, new()
            => WithConversion(new TConverter(), converterParameter);

        public MvxFluentBindingDescription<TTarget, TSource> CommandParameter(object parameter)
        {
            _description.CommandParameter = parameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            _description.Mode = mode;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
    }

    internal static class MvxPropertyPath
    {
        /// <summary>"A.B.C" for x => x.A.B.C (a conversion to object around it is skipped).</summary>
        public static string Of(LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
                body = unary.Operand;
            var parts = new List<string>();
            // Only property and field accesses are walked. An indexer such as x => x.Items[0]
            // therefore gives an empty path here, while MvvmCross's parser also reads indexers.
            while (body is MemberExpression member)
            {
                parts.Insert(0, member.Member.Name);
                body = member.Expression;
            }
            return string.Join(".", parts);
        }
    }
}
