/*
 * Provides only the challenge share feature. A derived view model sets Challenge, and the share
 * command then builds a deep link from the configured share domain and the challenge id. It opens
 * the share screen with a callback that sends the challenge to the picked friends, and logs the
 * share.
 */
using System;using System.Threading.Tasks;using PelraRio.Common.AppStart.Config;using PelraRio.Common.Services.Api;
namespace PelraRio.Common.ViewModels.Challenges
{public class ChallengeDetailsViewModelBase:ViewModelBase{private readonly IAppConfig _appConfig;
protected PelraRio.Domain.Tournaments.Challenge Challenge{get;set;}
public string ShareButtonText=>"Challenge a Friend";
public MvvmCross.Commands.IMvxAsyncCommand ShareChallengeCommand=>new MvvmCross.Commands.MvxAsyncCommand(()=>Share());
protected ChallengeDetailsViewModelBase(IAppConfig appConfig){_appConfig=appConfig;}
/// <summary>
/// Skips sharing while Challenge is unset. Failures while building or showing the share screen are
/// logged, not thrown.
/// </summary>
protected async Task Share()
{if(Challenge!=null)
{try{string deepLink=string.Format("http://{0}/challenge/{1}",_appConfig.ShareAppDomain,Challenge.Id);string title=string.Concat(this.GetUserDisplayName()," has challenged you on ANGLR!");string description=this.GetUserDisplayName()+" has invited you to take on the "+Challenge.Name+". Do you accept? "+deepLink;var shareParams=new ShareParams(title,description,deepLink,async friends=>{LoggingService.LogEvent("SharedChallengeToFriends");return await ApiService.ShareChallengeToFriends(Challenge.Id,friends);});await ShowViewModelAsync<ShareViewModel,ShareParams>(shareParams);LoggingService.LogChallengeShared(Challenge);}
catch(Exception ex)
{LoggingService.LogException(ex,$"Failed to share challenge with id {Challenge?.Id}");}}}}}
