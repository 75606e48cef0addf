/*
 * Extends the base action for actions tied to a piece of body equipment. After base
 * initialization, when no equipment is linked yet, it takes the passive ability's related
 * equipment or throws. It then keeps a typed armor or engine reference.
 */
using System;
using UnityEngine;

public class BodyEqAbAction : BasicAbAction
{

    /// <summary>
    /// Only one of these two fields is set, according to the equipment type; any other type leaves
    /// both unset.
    /// </summary>
    protected BasicArmor MyArmor;
    protected BasicEngine MyEngine;


    public override void TotalInitAbAction(BasicAbility ab)
    {
        base.TotalInitAbAction(ab);


        //给RelativeBodyEq赋值
        if (!RelativeBodyEq)
        {
            //如果这个行为指定一定要由 PAb关联了某个BodyEq，则把 关联的BodyEq赋值
            if (RelativePAb.PAbRelativeEquipment)
            {
                //赋值给RelativeBE
                RelativeBodyEq = ((RelativePAb.PAbRelativeEquipment) as BodyEquipment);
            }
            else
            {
                // Initialization stops here when the passive ability has no related equipment.
                throw new Exception("这个被动没有被关联 : " + RelativePAb.name);
            }
        }


        //赋值RelativeBodyEq到 各个BodyType Ref上
        switch (RelativeBodyEq.TypeOfEquipment)
        {
            case Equipment.EquipmentType.Armor:
                MyArmor = (RelativeBodyEq) as BasicArmor;
                break;

            case Equipment.EquipmentType.Engine:
                MyEngine = (RelativeBodyEq) as BasicEngine;
                break;
        }
    }







    //-----------------初始化检查条件的方法------------------
    protected override bool CheckSpecificExtraCond()
    {
        return base.CheckSpecificExtraCond();
    }
}
