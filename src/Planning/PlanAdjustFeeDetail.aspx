<%@ Page Language="c#" Inherits="Welririx.CDR.Planning.PlanAdjustFeeDetail" %>
<wx:GroupBox ID="gbFeeRefund" Title="Fee" />
<wx:EditBox ID="ebFeeDescription" Title="Description" />
<wx:EditBox ID="ebQtyDecVal" Title="Quantity" />
<wx:EditBox ID="ebValueDecVal" Title="Value" />
<wx:EditBox ID="ebFeeAmount" Title="Amount" />
<wx:EditBox ID="ebDestBudgetNo" Title="Budget #" />
<wx:HTMLComments ID="ebComments" Title="Comments" />
<wx:NavigationBar ID="nbAdjustFee" />
