/*
 * Extends IItem with bag texts, a count, grade icon names, a sell price and a settable click
 * command.
 */
using UnityEngine;
using Gravity.DataBinding;

public interface IBagItemCollect:IItem
{
    string Desc { get; }
    string BagDesc { get; }

    int Count { get; }

    bool IsUseGradeIcon { get; }

    string GradeIconName { get;  }

    string GradeImageName { get; }

    int SellPrices { get; }

    ICommand ClickCommand { get; set; }
}
