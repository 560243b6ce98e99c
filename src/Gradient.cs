using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс, позволяющий создавать градиент из двух цветов
/// </summary>
[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    /// <summary>
    /// Colour applied at the highest vertex of the mesh.
    /// </summary>
    [SerializeField] 
    private Color32 topColor = Color.white;
    /// <summary>
    /// Colour applied at the lowest vertex of the mesh.
    /// </summary>
    [SerializeField] 
    private Color32 bottomColor = Color.black;

    // Областью применения данного компонента является Text и Image компоненты.
    // Применение компонента к остальным компонентам пока что невозможно
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!this.IsActive())
        {
            return;
        }

        // Получаем вершины модели
        var vertexs = new List<UIVertex>();
        // Bounds come from the same vertices that are recoloured below, so the extremes map
        // exactly to the two colours.
        vh.GetUIVertexStream(vertexs);

        if (vertexs.Count == 0)
        {
            return;
        }

        // Находим минимальное и максимальное значение по вертикали
        var min = vertexs[0].position.y;
        var max = vertexs[0].position.y;

        for (int i = 1; i < vertexs.Count; i++)
        {
            var y = vertexs[i].position.y;
            if (y > max)
                max = y;
            else if (y < min)
                min = y;
        }

        // Height of the mesh. For example, min = -10 and max = 30 give 40.
        var top = max - min;
        var v = new UIVertex();

        // Перекрашиваем каждую вершину, линейно интерполируя ее между двумя цветами
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref v, i);
            // With min = -10 and top = 40, a vertex at y = 10 gets t = 0.5, halfway between the
            // colours.
            v.color = Color32.Lerp(bottomColor, topColor, (v.position.y - min) / top);

            vh.SetUIVertex(v, i);
        }
    }
}
