/*
 * Sets up an ejected shell casing. OnInit treats the gizmo as a PiecesGizmos and the caller as a
 * BasicWeapon, then reads the weapon's current shell parameter entry for lifetime, height, spin,
 * speed and launch angle. It mirrors the angle when the weapon is flipped and splits the speed
 * into vertical and horizontal parts. The shell is layered one step above the weapon sprite, and
 * everything goes to InitCommonData.
 */
using UnityEngine;

public class GizmosAct_ShellOnInitFunction : GizmosAct_BasicOnInitFunction
{
    [HideInInspector]public Weapon.BasicWeapon RelativeWeapon;


    protected PiecesGizmos m_RelPiecesGizmos;

    public override void OnInit<T>(T CallingSource)
    {
        // Both casts must succeed: the lines below use both results without a null check.
        m_RelPiecesGizmos = RelativeGizmos as PiecesGizmos;
        RelativeWeapon = CallingSource as Weapon.BasicWeapon;

        m_RelPiecesGizmos.IfFromSpawn = true;
        m_RelPiecesGizmos.CanMove = true;
        m_RelPiecesGizmos.CurGizmovementOption.MoveWithGravity = true;
        m_RelPiecesGizmos.CurGizmovementOption.MoveWithRotate = true;
        
        m_RelPiecesGizmos.ExistType = RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].ExistType;
        m_RelPiecesGizmos.LifeTime = RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].GizmosLifeTime;

        // -1 when the weapon's y scale is negative, which mirrors the launch angle below; for
        // example, 30 degrees becomes -30.
        float wpColorY = RelativeWeapon.transform.localScale.y >= 0? 1 : -1 ; 
        float randomHight = UnityEngine.Random.Range(RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MinHeightParam, RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MaxHeightParam); // 这个参数需要读武器身上的
        // A world height, not an offset: player y 2 plus a random 1.5 gives 3.5, while the random
        // part alone is also passed on.
        float totalHeight = RelativeWeapon.RelativePlayer.transform.position.y + randomHight;
        float rotateSpd = UnityEngine.Random.Range(RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MinRotateSpd,RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MaxRotateSpd);
        float shellSpd = UnityEngine.Random.Range(RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].ShellMinSpeed,RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].ShellMaxSpeed); // 这个参数需要读武器身上的
        float angle = UnityEngine.Random.Range(RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MinOriginAngle,RelativeWeapon.ShellParamList[RelativeWeapon.CurShellWorkIndex].MaxOriginAngle);

        m_RelPiecesGizmos.transform.up = Quaternion.Euler(0,0,angle * wpColorY) * m_RelPiecesGizmos.transform.up ;

        // Uses this component's own up axis, not the shell's rotated one. The projections split it
        // into a scalar upward speed and a horizontal vector.
        Vector3 shellSpeed = transform.up * shellSpd; // 这个参数需要读武器身上的

        float upSp = Vector3.Project(shellSpeed, Vector3.up).y;
        Vector3 rightSp = Vector3.Project(shellSpeed,Vector3.right);

        m_RelPiecesGizmos.BaseSprite.sortingOrder = RelativeWeapon.MySprite.GetComponent<SpriteRenderer>().sortingOrder + 1;

        m_RelPiecesGizmos.InitCommonData(totalHeight, randomHight, upSp, shellSpd, rotateSpd, rightSp, true);
    }
}
