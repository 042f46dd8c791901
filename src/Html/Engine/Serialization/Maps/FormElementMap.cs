/*
 * Turns a form tag into a Form with its name, its action link and a submit method. The method
 * comes from a static table whose keys are the empty string and the lowercase method names.
 */
using System;
using System.Collections.Generic;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Forms;

namespace Html.Engine.Serialization.Maps
{
	/// <summary>
	/// Обертка свойства <see cref="Form"/>.
	/// </summary>
	internal sealed class FormElementMap : ElementMap
	{
        /// <summary>
        /// Shared by all instances and filled once in the static constructor. The empty key makes a
        /// blank method attribute resolve to Post.
        /// </summary>
        private static IDictionary<string, SubmitMethod> SubmitMethodMap = new Dictionary<string, SubmitMethod>();

		private const string ActionKey = "action";
		private const string MethodKey = "method";
		private const string NameKey = "name";

        static FormElementMap()
        {
            FormElementMap.SubmitMethodMap.Add("", SubmitMethod.Post);
            FormElementMap.SubmitMethodMap.Add("get", SubmitMethod.Get);
            FormElementMap.SubmitMethodMap.Add("post", SubmitMethod.Post);
        }

        #region Переопределения ElementMap

		public override string[] GetNames()
		{
			return new[] { "form" };
		}

		protected override Element OnCreate(IDeserializationContext context)
		{
			string name = context.GetAttribute(NameKey);
			string action = context.GetAttribute(ActionKey);
			string method = context.GetAttribute(MethodKey);

            // ParseFlags comes from the base class and resolves the raw method attribute against
            // SubmitMethodMap.
            SubmitMethod sm = ParseFlags<SubmitMethod>(SubmitMethodMap, method);

			return new Form { Name = name, Method = sm, Action = Link.Parse(action) };
		}

		public override void Process(Element element, IDeserializationContext context)
		{
		}

		#endregion
	}
}
