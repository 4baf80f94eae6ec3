/*
 * Moves an eye toward the mouse pointer while the left button is held and eases it back to its
 * starting local position otherwise, keeping it inside a box of radiusX by radiusY around that
 * start.
 */
using UnityEngine;

public class EyeFollowMouse : MonoBehaviour
{
    private Vector3 m_Pos;

    private float m_MinX;
    private float m_MinY;
    private float m_MaxX;
    private float m_MaxY;

    // 眼睛跟随椭圆
    public float radiusX = 1.0f;
    public float radiusY = 1.0f;

    // 眼睛跟随鼠标阻尼系数 阻尼系数越大 跟随越快
    public float followDamp = 2.0f;

    // 眼睛回归中心阻尼系数 阻尼系数越大 回归越快
    public float backDamp = 10.0f;

    // Start is called before the first frame update
    void Start()
    {
        // 获取物体的中心坐标
        m_Pos = transform.localPosition;

        // 更新椭圆边界 
        UpdateData();
    }

    // 之所以封装成函数是因为之后有idle动画 需要更新这些数据
    void UpdateData()
    {
        // 计算跟随椭圆边界
        m_MaxX = m_Pos.x + radiusX;
        m_MaxY = m_Pos.y + radiusY;

        m_MinX = m_Pos.x - radiusX;
        m_MinY = m_Pos.y - radiusY;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame so changes to radiusX and radiusY apply at once.
        UpdateData();

        if (Input.GetMouseButton(0))
        {
            // 获取鼠标方向向量 
            // 鼠标点取在眼睛的深度上，并换到眼睛的父节点坐标里
            Camera cam = Camera.main;
            Vector3 mousePos = Input.mousePosition;
            mousePos.z = cam.WorldToScreenPoint(transform.position).z;
            Vector3 mouseWorld = cam.ScreenToWorldPoint(mousePos);
            // The mouse is placed at the eye's screen depth and taken into the parent's local
            // space; the target is one unit from the eye toward it, then clamped per axis.
            Vector3 normal = (transform.parent != null ? transform.parent.InverseTransformPoint(mouseWorld) : mouseWorld) - transform.localPosition;
            normal = normal.normalized;

            // 计算目标坐标
            Vector3 tarPos = transform.localPosition + normal;

            // 限制眼睛只在椭圆范围内移动
            tarPos.x = Mathf.Clamp(tarPos.x, m_MinX, m_MaxX);
            tarPos.y = Mathf.Clamp(tarPos.y, m_MinY, m_MaxY);
            tarPos.z = transform.localPosition.z;

            // 通过lerping 实现跟随鼠标
            transform.localPosition = Vector3.Lerp(transform.localPosition, tarPos, followDamp * Time.deltaTime);

        }
        else
        {
            // 通过lerping 回归中心点
            transform.localPosition = Vector3.Lerp(transform.localPosition, m_Pos, backDamp * Time.deltaTime);
        }
    }
}
