using System.ComponentModel;
using System.Windows.Forms;

namespace nordara.Mivolor
{
    internal class DesignTimeUtils
    {
        /// <summary>
        /// является ли работа компонента(контрола) утилиты в режиме выполнения
        /// </summary>
        public static bool IsInRuntimeMode(IComponent component)
        {
            return !IsInDesignMode(component);
        }

        /// <summary>
        /// является ли работа компонента(контрола) утилиты в режиме конструктора
        /// </summary>
        public static bool IsInDesignMode(IComponent component)
        {
            // A control without a site takes its design mode from the nearest parent that has one;
            // reaching a null parent means runtime.
            bool isInDesignMode = false;

            if (component != null) {
                ISite componentOwner = component.Site;
                if (componentOwner != null) {
                    isInDesignMode = componentOwner.DesignMode;
                } else if (component is Control) {
                    isInDesignMode = IsInDesignMode(((Control)component).Parent);
                }
            }
            return isInDesignMode;
        }
    }
}
