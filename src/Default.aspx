<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head><title>管理者清單</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="gvManager" runat="server" DataSourceID="odsManager" AllowPaging="true" AllowSorting="true" PageSize="5" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundField DataField="mg_sid" HeaderText="mg_sid" SortExpression="mg_sid" />
    <asp:BoundField DataField="mg_name" HeaderText="mg_name" SortExpression="mg_name" />
    <asp:BoundField DataField="mg_unit" HeaderText="mg_unit" SortExpression="mg_unit" />
    <asp:BoundField DataField="mg_id" HeaderText="mg_id" SortExpression="mg_id" />
    <asp:BoundField DataField="mg_level" HeaderText="mg_level" SortExpression="mg_level" />
    <asp:BoundField DataField="last_date" HeaderText="last_date" SortExpression="last_date" />
  </Columns>
</asp:GridView>
<asp:ObjectDataSource ID="odsManager" runat="server" TypeName="ODS_Manager_DataReader" SelectMethod="Select_Manager" SelectCountMethod="GetCount_Manager" EnablePaging="true" SortParameterName="SortColumn">
  <SelectParameters>
    <%-- GetCount_Manager 也要這三個參數 --%>
    <asp:Parameter Name="SortColumn" DefaultValue="" ConvertEmptyStringToNull="false" />
    <asp:Parameter Name="startRowIndex" Type="Int32" DefaultValue="0" />
    <asp:Parameter Name="maximumRows" Type="Int32" DefaultValue="0" />
    <asp:QueryStringParameter Name="mg_sid" QueryStringField="mg_sid" />
    <asp:QueryStringParameter Name="mg_name" QueryStringField="mg_name" />
    <asp:QueryStringParameter Name="mg_unit" QueryStringField="mg_unit" />
    <asp:QueryStringParameter Name="btime" QueryStringField="btime" />
    <asp:QueryStringParameter Name="etime" QueryStringField="etime" />
    <asp:QueryStringParameter Name="mg_level" QueryStringField="mg_level" />
    <asp:QueryStringParameter Name="mg_id" QueryStringField="mg_id" />
  </SelectParameters>
</asp:ObjectDataSource>
</form>
</body>
</html>
