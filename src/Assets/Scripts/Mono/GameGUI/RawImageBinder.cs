/*
 * Binds a RawImage's texture, color and uvRect to data context paths and creates a binding only
 * for each path that is set. The sprite path goes through the named value converter into
 * CurrentSprite, whose setter copies the sprite's texture onto the RawImage. Color and uvRect are
 * bound straight to the RawImage's members.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Gravity.DataBinding
{
    public class RawImageBinder : MonoBehaviour
    {

        public string spriteSourcePath;
        public string spriteConverterName;

        public string colorSourcePath;
        public string uvRectSourcePath;

        List<IBinding> bindingList;
        IDataContext dataContext;
        RawImage target;

        public Sprite CurrentSprite
        {
            // Only a binding target, so reading it always gives null.
            get { return null; }
            set
            {

                target.texture = value.texture;
            }
        }

        void Start()
        {
            CreateBinding();

            dataContext = BindingUtility.FindDataContext(transform);
            if (dataContext == null)
            {
                Debug.LogError("Failed to find DataContext");
                return;
            }

            dataContext.AddBinding(bindingList);
        }

        void OnDestroy()
        {
            if (dataContext != null)
            {
                dataContext.RemoveBinding(bindingList);
            }
        }

        private void CreateBinding()
        {
            // target is fetched here because the color and uvRect bindings and the CurrentSprite
            // setter all write to it.
            target = GetComponent<RawImage>();
            bindingList = new List<IBinding>();
            if (!string.IsNullOrEmpty(spriteSourcePath))
            {
                // The converter is looked up by spriteConverterName when the binding is created.
                IValueConverter converter = (IValueConverter)ValueConverterProvider.Instance.GetValueConverter(spriteConverterName);
                Binding binding = new Binding(spriteSourcePath, this, "CurrentSprite", converter);
                bindingList.Add(binding);
            }
            if (!string.IsNullOrEmpty(colorSourcePath))
            {
                Binding binding = new Binding(colorSourcePath, target, "color");
                bindingList.Add(binding);
            }
            if (!string.IsNullOrEmpty(uvRectSourcePath))
            {
                Binding binding = new Binding(uvRectSourcePath, target, "uvRect");
                bindingList.Add(binding);
            }
        }
    }

}
