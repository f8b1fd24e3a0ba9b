using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The event system's part: pointer clicks, hovers and drags sent to named objects.
    /// "Name#k" is the k-th active object of that name (0 first), e.g. "Slot(Clone)#3".
    /// </summary>
    public static class Host
    {
        public static GameObject Find(string name)
        {
            int k = 0;
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(g => g.name == name).Skip(k).FirstOrDefault();
        }

        static GameObject Need(string name) =>
            Find(name) ?? throw new ArgumentException("No active object named '" + name + "'.");

        static PointerEventData At(GameObject go) => new PointerEventData { position = go.transform.position };

        public static void Click(string name)
        {
            var go = Need(name);
            var button = go.GetComponent<Button>();
            if (button != null && button.interactable) button.onClick.Invoke();
            foreach (var h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(At(go));
        }

        public static void Hover(string name)
        {
            var go = Need(name);
            foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(At(go));
        }

        /// <summary>Begin drag on the item, drag it over the target, drop there, end the drag.</summary>
        public static void Drag(string name, string onto)
        {
            var item = Need(name);
            var target = Need(onto);
            var data = new PointerEventData { position = item.transform.position, pointerDrag = item };
            foreach (var h in item.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
            data.position = target.transform.position;
            foreach (var h in item.GetComponents<IDragHandler>()) h.OnDrag(data);
            target.GetComponentInParent<IDropHandler>()?.OnDrop(data);
            foreach (var h in item.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        }
    }
}
