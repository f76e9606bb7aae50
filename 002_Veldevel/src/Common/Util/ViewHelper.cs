/*
 * Searches the WPF visual tree through VisualTreeHelper, either downward for descendants or upward
 * for an ancestor. The downward searches are depth-first and visit each parent's children in index
 * order. GetVisualChildCollection gathers every match into one list, while FindChildByType,
 * FindChild and GetDescendantByType stop at the first hit and return it up through the recursion.
 * FindParentOfType climbs one parent per call. The class has no fields, so no state is carried
 * between calls.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Veldevel.Common
{
    /// <summary>
    /// ViewHelper는 UI 요소와 관련된 유틸리티 메서드를 제공하는 정적 클래스입니다.
    /// 부모를 하위로 검색하는 메서드 제공합니다.
    /// </summary>
    static class ViewHelper
    {
        #region GetVisualChildCollection

        ///<summary>
        ///<para>부모가 지정된 형식의 시각적 자식 요소의 개체 컬렉션이 반환됩니다.</para>
        ///</summary>
        ///<param name="parent">부모 개체</param>
        /// <returns>시각적 자식 요소 컬렉션의 개체이 반환됩니다.</returns>
        public static List<T> GetVisualChildCollection<T>(object parent) where T : Visual
        {
            // This single list is shared by every level of the recursion, so results appear in
            // depth-first, index order.
            List<T> visualCollection = new List<T>();
            // A parent that is not a DependencyObject is passed on as null.
            GetVisualChildCollection<T>(parent as DependencyObject, visualCollection);

            return visualCollection;
        }


        ///<summary>
        ///<para>지정된 형식의 시각적 자식 요소의 개체 컬렉션이 반환됩니다.</para>
        ///</summary>
        ///<param name="parent">개체 종속</param>
        /// <returns>시각적 자식 요소 컬렉션의 개체이 반환됩니다.</returns>
        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A matching child is collected and its own subtree is not searched, so a T nested
                // inside another T is not returned.
                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else if (child != null)
                {
                    // Only children that do not match are descended into.
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }
        #endregion

        #region FindChildByType
        /// <summary>
        /// Returns the first descendant, depth-first, that is a T and, when type is non-null, is a
        /// FrameworkElement whose runtime type equals type exactly, so a subclass of type does not
        /// match. With type null, the first T found is returned.
        /// </summary>
        public static T FindChildByType<T>(DependencyObject parent, System.Type type) where T : DependencyObject
        {
            // A null parent yields null before VisualTreeHelper is reached.
            if (parent == null) return null;

            T foundChild = null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T typedChild = child as T;
                if (typedChild == null)
                {
                    foundChild = FindChildByType<T>(child, type);

                    if (foundChild != null) break;
                }
                else
                {
                    if (type != null)
                    {
                        FrameworkElement frameworkElement = child as FrameworkElement;

                        if (frameworkElement != null && frameworkElement.GetType() == type)
                        {
                            foundChild = (T)child;
                            break;
                        }
                        // A T of the wrong runtime type is still searched below, because a match
                        // can sit inside it.
                        foundChild = FindChildByType<T>(child, type);
                        if (foundChild != null) break;
                        continue;
                    }

                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }

        /// <summary>
        /// 해당 하는 속성(Type)으로 바인딩된 changed event 호출이 필요해 얻어오게 된 코드.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Visual GetDescendantByType(this Visual element, System.Type type)
        {
            // Unlike the other searches, element itself is tested first, using exact type
            // equality.
            if (element == null) return null;
            if (element.GetType() == type) return element;
            Visual foundElement = null;
            // ApplyTemplate builds a control's template tree first, so its templated parts are
            // counted as children in the loop below.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // A child that is not a Visual becomes null, the recursive call returns null for
                // it, and the loop moves on.
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);
                if (foundElement != null) break;
            }

            return foundElement;
        }

        #endregion


        #region FindChild
        /// <summary>
        /// Walks the tree like FindChildByType, but a T matches when its Name equals childName. A
        /// null or empty childName returns the first T found.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;

            T foundChild = null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                T typedChild = child as T;
                if (typedChild == null)
                {
                    foundChild = FindChild<T>(child, childName);

                    if (foundChild != null) break;
                }
                else
                {
                    if (!string.IsNullOrEmpty(childName))
                    {
                        FrameworkElement frameworkElement = child as FrameworkElement;

                        if (frameworkElement != null && frameworkElement.Name == childName)
                        {
                            foundChild = (T)child;
                            break;
                        }
                        foundChild = FindChild<T>(child, childName);
                        if (foundChild != null) break;
                        continue;
                    }

                    foundChild = (T)child;
                    break;
                }
            }
            return foundChild;
        }


        public static DependencyObject FindParentOfType<T>(DependencyObject child) where T : DependencyObject
        {
            // The search starts at the parent, so child itself is never returned, even when it is
            // a T.
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
            {
                // Reaching the root without a match returns null.
                return null;
            }
            if (parent is T typed)
            {
                return typed;
            }
            return FindParentOfType<T>(parent);
        }
        #endregion

    }
    // 이식 과정에서 정의 없을 시 compile 에러 발생하는 관계로 추가정의함.
    public interface INavigationService
    {
        /// <summary>
        /// Two overloads take either a string or a Page, and each returns a bool.
        /// </summary>
        bool Navigate(string page);
        bool Navigate(Page page);
    }

}
