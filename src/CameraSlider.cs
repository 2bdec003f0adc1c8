using UnityEngine;

public class CameraSlider : MonoBehaviour {

    public float speed = 1f;
    public bool smoothMove = false;

    //Скорость плавного изменения координат при smoothMove
    public float smoothSpeed = 0.1f;

    //Скорость перехода нормальная к smoothMove
    //Задается расстояние максмимальное до препятствия,
    //после которого включится плавный переход. Т.е. камера будет сначала
    //довольно быстро догонять объект до, этой дистанции, а потом плавно уже. 
    public float maxDelta = 100;

    //Высота уровня
    public float maxHeight = 1024;

    //Высота платформы, можно и тоже до метров в юнити выставить
    public float minHeight = 0;

    //Скорость камеры, выраженная через расстояние (мин скорость)
    public float minSmoothSpeed = 10;

    public float minStopDelta = 10;

    private Transform trans;

    private float maxY;
    private float minY;

    private Transform target;

    public void Init()
    {
        trans = transform;
        // The camera centre stays half a view height (orthographicSize) inside the bounds; with
        // minHeight 0, maxHeight 1024 and size 384, Y stays in 384..640.
        minY = minHeight + GetComponent<Camera>().orthographicSize;
        maxY = maxHeight - GetComponent<Camera>().orthographicSize;
    }

    public void SetTarget(Transform transform)
    {
        target = transform;
    }

    void Update()
    {
        if (target == null)
            return;

        float targetY = target.position.y;
        float cameraY = trans.position.y;

        float dist = Mathf.Abs(cameraY - targetY);

        // Speed grows with distance, so the camera closes far gaps fast and slows near the target,
        // but never below minSmoothSpeed.
        float speed = smoothMove ? smoothSpeed : this.speed;
        speed *= dist;

        speed = Mathf.Max(minSmoothSpeed, speed);
        Utils.SmoothTimeChange(ref cameraY, targetY, Time.deltaTime * speed);

        // Outside smooth mode the camera is snapped to within maxDelta of the target, so a fast
        // target cannot leave the view.
        if (!smoothMove && dist > maxDelta)
        {
            cameraY = Mathf.Clamp(cameraY, targetY - maxDelta, targetY + maxDelta);
        }

        // The bounds are applied last and win over the maxDelta clamp; if the level is shorter
        // than the view, minY is applied after maxY.
        if (cameraY > maxY) cameraY = maxY;
        if (cameraY < minY) cameraY = minY;

        trans.position = new Vector3(trans.position.x, cameraY, trans.position.z);
    }

    /// <summary>
    /// True when the camera is near the target or pinned at the bound in the target's direction;
    /// target must be set first.
    /// </summary>
    public bool IsEndMove()
    {
        float targetY = target.position.y;
        float cameraY = trans.position.y;

        float delta = targetY - cameraY;
        if (Mathf.Abs(delta) < minStopDelta)
            return true;

        //камера слишком высоко
        if (minY > maxY)
        {
            return true;
        }

        return delta > 0 ? cameraY == maxY : cameraY == minY;
    }

    void OnDrawGizmosSelected()
    {
        float lineSize = GameConsts.SCREEN_WIDTH;
        Vector3 lineStart = transform.position;
        //граница, на которой начинает довольно быстро догонять объект
        Gizmos.color = Color.blue;
        //сверху
        lineStart.y += maxDelta;
        lineStart.x -= lineSize / 2;
        Gizmos.DrawRay(lineStart, Vector3.right * lineSize);
        //снизу
        lineStart.y -= maxDelta * 2;
        Gizmos.DrawRay(lineStart, Vector3.right * lineSize);

        //верх и уровня и низ платформы
        Gizmos.color = Color.red;
        lineStart.y = maxHeight;
        Gizmos.DrawRay(lineStart, Vector3.right * lineSize);
        lineStart.y = minHeight;
        Gizmos.DrawRay(lineStart, Vector3.right * lineSize);
    }

    public void ToDown()
    {
        Vector3 pos = trans.position;
        pos.y = minY;
        trans.position = pos;
    }
}
