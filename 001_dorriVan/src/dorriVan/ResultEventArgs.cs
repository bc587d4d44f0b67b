using System;
using System.Windows;
namespace dorriVan { public class ResultEventArgs:EventArgs{public ResultEventArgs(MessageBoxResult result){this.Result=result;} public MessageBoxResult Result{get;set;}}}
