// Stand-in for UnityEngine (2D physics): overlap queries over the colliders of active objects; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Every enabled collider on an active object whose circle meets the query circle, in creation order.
        // A collider other than a circle counts as its centre point.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Component c in Runtime.components)
            {
                Collider2D collider = c as Collider2D;
                if (collider == null || collider.destroyed || !collider.isActiveAndEnabled)
                {
                    continue;
                }
                Vector2 center = collider.transform.position;
                CircleCollider2D circle = collider as CircleCollider2D;
                float reach = radius + (circle != null ? circle.radius : 0f);
                if ((center - point).sqrMagnitude <= reach * reach)
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }
    }
}
